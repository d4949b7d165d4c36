#!/usr/bin/env python3
"""Stand-in update server content: builds each tool zip named in Os60_ExternalTools.xml from
the text files in the folder of the tool's name (zip root = those files)."""
import os, sys, zipfile
import xml.etree.ElementTree as ET

root = os.path.dirname(os.path.abspath(__file__))
for tool in ET.parse(os.path.join(root, "Os60_ExternalTools.xml")).getroot().iter("Tool"):
    folder = os.path.join(root, tool.get("Name"))
    with zipfile.ZipFile(os.path.join(folder, tool.get("FileName")), "w", zipfile.ZIP_DEFLATED) as z:
        for name in sorted(os.listdir(folder)):
            if not name.endswith(".zip"):
                z.write(os.path.join(folder, name), name)
