using System;

namespace melleria.Messaging
{
    /// <summary>
    /// Admin data used to pass administrative commands.
    /// </summary>
    public class AdminData : IAdminMessageData
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        public AdminData()
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Cmd">Admin command to pass.</param>
        /// <param name="Data">Optional data string iie file name.</param>
        public AdminData(eAdminMessageCmds Cmd, string Data)
        {
            // Unset fields keep their initializers: do-nothing command, empty Data, null
            // DataObject, IsSuccessful false.
            _Cmd = Cmd;
            // Null is ignored, so Data is never null and stays an empty string.
            if (Data != null)
            {
                _Data = Data;
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Cmd">Admin command to pass.</param>
        /// <param name="Data">Optional data string iie file name.</param>
        /// <param name="DataObject">Optional object.</param>
        public AdminData(eAdminMessageCmds Cmd, string Data, Object DataObject)
        {
            _Cmd = Cmd;
            if (Data != null)
            {
                _Data = Data;
            }
            // A null object leaves DataObject at its default of null.
            if (DataObject != null)
            {
                _DataObject = DataObject;
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Cmd">Admin command to pass.</param>
        /// <param name="Data">Optional data string iie file name.</param>
        /// <param name="DataObject">Optional object.</param>
        /// <param name="IsSuccessful">Success of command.</param>
        public AdminData(eAdminMessageCmds Cmd, string Data, Object DataObject, bool IsSuccessful)
        {
            _Cmd = Cmd;
            if (Data != null)
            {
                _Data = Data;
            }
            if (DataObject != null)
            {
                _DataObject = DataObject;
            }
            // Only this constructor sets IsSuccessful. All others report false.
            _IsSuccessful = IsSuccessful;
        }


        private eAdminMessageCmds _Cmd = eAdminMessageCmds.cADMINCMD_DO_NOTHING;
        /// <summary>
        /// Admin command
        /// </summary>
        public eAdminMessageCmds Cmd
        {
            get { return _Cmd; }
        }


        private string _Data = "";
        /// <summary>
        /// Optional data.
        /// </summary>
        public string Data
        {
            get { return _Data; }
        }

        /// <summary>
        /// Property to check if a command was successful.
        /// </summary>
        public bool IsSuccessful
        {
            get { return _IsSuccessful; }
        }
        private bool _IsSuccessful = false;
        
        /// <summary>
        /// Optional data object. With this function no serializing of the object is
        /// required in case of passing objects between threads.
        /// </summary>
        public Object DataObject 
        {
            get { return _DataObject; }
        }
        /// <summary>
        /// Not part of IAdminMessageData, so a reader must cast to AdminData to reach it. The
        /// reference itself is passed, with no serialization.
        /// </summary>
        private Object _DataObject = null;
    }
}
