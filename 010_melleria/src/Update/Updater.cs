/*
 * Sets up an update run from a remote configuration URL, a local configuration file and a working
 * directory. Init copies the arguments it keeps and creates the working directory when it is
 * missing. When a source URL is given, it also builds an UpdateDataWeb that receives this updater
 * and the working directory.
 */
using System;
using System.IO;

namespace melleria.Update
{
    public class Updater
    {
        private String _Name = "Updater";
        private Uri _SourceConfigFile = null;
        private FileInfo _TargetConfigFile = null;
        private DirectoryInfo _WorkingDir = null;


        private UpdateDataWeb _SourceData = null;
        private UpdateData _WorkingData = null;
        private UpdateData _TargetData = null;

        /// <summary>
        /// Leaves the name as Updater and every path and data field null.
        /// </summary>
        public Updater()
        {

        }

        public Updater(String Name,
        Uri SourceConfigFile, 
        FileInfo TargetConfigFile,
        DirectoryInfo WorkingDir)
        {
	        Init(Name, SourceConfigFile, TargetConfigFile, WorkingDir);
        }

        public string Name
        {
            get { return _Name; }
        }

        public Uri SourceConfigFile
        {
            get { return _SourceConfigFile; }
        }

        public FileInfo TargetConfigFile
        {
            get { return _TargetConfigFile; }
        }

        public DirectoryInfo WorkingDir
        {
            get { return _WorkingDir; }
        }



        private void Init( 
        String Name,
        Uri SourceConfigFile, 
        FileInfo TargetConfigFile,
        DirectoryInfo WorkingDir)
        {
            _Name = Name;

            if (SourceConfigFile == null)
            {
            }
            else
                _SourceConfigFile = new Uri(SourceConfigFile.AbsoluteUri);

            // A target file that does not exist is dropped, so TargetConfigFile stays null rather
            // than pointing at a missing file.
            if (TargetConfigFile == null)
            {
            }
            else
                if (TargetConfigFile.Exists)
            {
                _TargetConfigFile = new FileInfo(TargetConfigFile.FullName);
            }

            if (WorkingDir == null)
            {
            }
            else
            {
                // A missing directory is created here, so after Init a non-null WorkingDir always
                // names a directory that existed at that point.
                if (!WorkingDir.Exists)
                {
                    WorkingDir.Create();
                }
                _WorkingDir = new DirectoryInfo(WorkingDir.FullName);
            }

            // SourceData stays null when no source URL was given.
            if (_SourceConfigFile != null)
                _SourceData = new UpdateDataWeb(Name, _SourceConfigFile, this, WorkingDir);

        }

        public UpdateDataWeb SourceData { get { return _SourceData; } }
    }
}
