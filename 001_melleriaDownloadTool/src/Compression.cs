/*
 * Extracts a zip archive into a target folder during construction, reading it one entry at a time
 * with SharpZipLib's ZipInputStream. The two-argument constructor passes both arguments to Init.
 * Init records the archive name, its folder and the target folder, then runs UnZipFiles. Any
 * exception becomes ErrorMsg instead of escaping, so callers check ErrorMsg after constructing the
 * object.
 */
using System;

using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace melleria.DownloadTool {

  public class Compression {

    // Private Variables Declarations
    private string _FileName = "";
    private string _Path = "";
    private string _ExtractPath = "";
    private string _ErrorMsg = "";

    #region Public Variables Declaration With Public Get And Set Methoads

    /// <summary>
    /// Returns the name of the zip file
    /// </summary>
    public string FileName { get { return _FileName; } }

    /// <summary>
    /// Returns the directory of the zip file
    /// </summary>
    public string Path { get { return _Path; } }

    /// <summary>
    /// Returns the directory the zip file is extracted to
    /// </summary>
    public string ExtractPath { get { return _ExtractPath; } }

    /// <summary>
    /// Returns Error Message If Process Goes Wrong During Unzip Process
    /// </summary>
    public string ErrorMsg { get { return _ErrorMsg; } }

    #endregion

    #region Constructors / Destructors

    public Compression() { }

    public Compression(FileInfo ZipSource, DirectoryInfo TargetDir) { Init(ZipSource, TargetDir); }

    #endregion

    #region Private Functions

    /// <summary>
    /// A null argument returns before anything is recorded, so every property, ErrorMsg included,
    /// stays empty.
    /// </summary>
    private void Init(FileInfo ZipSource, DirectoryInfo TargetDir) {

      if (ZipSource == null) { return; }
      if (TargetDir == null) { return; }

      _FileName = ZipSource.Name;
      _Path = ZipSource.DirectoryName;
      _ExtractPath = TargetDir.FullName;

      // Only the exception message is kept, and files written before the failure stay on disk.
      try {
        UnZipFiles(ZipSource.FullName, TargetDir.FullName);
      }
      catch (Exception Ex) {
        _ErrorMsg = Ex.Message;
      }
    }

    private static void UnZipFiles(string FullSourceFileName, string TargetFolder ) {

      ZipInputStream ZipStream = new ZipInputStream(File.OpenRead(FullSourceFileName));

      ZipEntry Entry = null;

      if (!Directory.Exists(TargetFolder)) {
        Directory.CreateDirectory(TargetFolder);
      }

      // The root gets a trailing separator so that the prefix test below matches whole folder
      // names only. With root C:\out\, the path C:\output\a.txt fails, where a bare C:\out prefix
      // would let it pass.
      string TargetRoot = System.IO.Path.GetFullPath(TargetFolder);
      if (!TargetRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) {
        TargetRoot += System.IO.Path.DirectorySeparatorChar;
      }

      while ((Entry = ZipStream.GetNextEntry()) != null) {

        // Names ending in a separator have no file name part and are skipped as folder entries.
        // Any name containing .ini anywhere, compared case-sensitively, is skipped as well.
        if (System.IO.Path.GetFileName(Entry.Name) != string.Empty && Entry.Name.IndexOf(".ini") < 0) {

          // A backslash followed by a space becomes a plain backslash, so target C:\out with entry
          // " a.txt" gives C:\out\a.txt.
          string NewFileName = (TargetFolder + "\\" + Entry.Name).Replace("\\ ", "\\");
          string FullNewFileName = System.IO.Path.GetFullPath(NewFileName);
          // GetFullPath resolves .. segments, so an entry ../a.txt lands above the root, fails
          // this case-insensitive test and is skipped without an error.
          if (!FullNewFileName.StartsWith(TargetRoot, StringComparison.OrdinalIgnoreCase)) {
            continue;
          }
          NewFileName = FullNewFileName;
          string newDirectory = System.IO.Path.GetDirectoryName(NewFileName);

          if (!Directory.Exists(newDirectory)) { Directory.CreateDirectory(newDirectory); }

          FileStream UnzipedFileWriter = File.Create(NewFileName);

          int Buffer_Size = 2048;
          byte[] DataByte = new byte[2048];
          // Copies in 2048-byte chunks. Read returns 0 at the end of the current entry, which ends
          // this loop but not the loop over entries.
          while (true) {

            Buffer_Size = ZipStream.Read(DataByte, 0, DataByte.Length);
            if (Buffer_Size > 0) {
              UnzipedFileWriter.Write(DataByte, 0, Buffer_Size);
            }
            else {
              break;
            }
          } //while

          UnzipedFileWriter.Close();
        }
      }
      ZipStream.Close();
    }

    #endregion
  }

}
