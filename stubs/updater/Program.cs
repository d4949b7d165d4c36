// Stand-in for Os60Updater.exe, the OS 6.0 updater that Help > "Update Os 6.0" (012 UpdateTool)
// copies to Documents\Os60\updater and starts. The real updater is not in the tree. This one reads
// the Os60Update.xml copied beside it, writes what it was given to Os60Updater.log in its working
// folder and ends, so the copy, start, wait and clean-up of UpdateTool run.
using System;
using System.IO;
using System.Xml;

namespace Os60Updater
{
    static class Program
    {
        static int Main(string[] args)
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Os60Update.xml");
            string log = "Os60Updater: arguments=" + string.Join(" ", args) + Environment.NewLine;
            if (File.Exists(config))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(config);
                log += "Os60Updater: config " + doc.DocumentElement.Name + " " + doc.DocumentElement.InnerXml + Environment.NewLine;
            }
            else
            {
                log += "Os60Updater: no Os60Update.xml" + Environment.NewLine;
            }
            File.AppendAllText("Os60Updater.log", log);
            Console.Write(log);
            return File.Exists(config) ? 0 : 1;
        }
    }
}
