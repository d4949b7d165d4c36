/*
 * Runs a device-connection state machine on a background worker and reports its progress as
 * headline text on an MM640_TestForm. Start launches the worker in cOFFLINE, and Connecting or
 * Reinit move it to cSEARCHING, where the shared Os32FileWrapper pings the unit. cCONNECTING
 * matches the unit's standard-version value against PermittedUnits and initialises the
 * FunctionList, and cRUNNING cycles the functions and runs the operations the Scheduler hands out.
 * The wrapper is shared with the FunctionList, the standard-version UnitInfo and the device, so
 * Functions, Device and PermittedUnits must be set before the worker reaches those states. Stop
 * cancels the worker, and OnCompleted records the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using melleria.Messaging;
using melleria.Threading;
using melleria.MMConfigfile;
using melleria.PlugIn;
using melleria.protocol.Lecom;

namespace melleria.MM640_Config
{
    public class Os32Plugin : OsPlugInBase, IOsUserInterfacePlugInBase
    {
        #region Internal Variable
        private string mName;
        private Form _Interface;
        private bool mIsRunning;
        private bool mIsCompleted;
        MMConfigfile.UnitListBase _PermittedUnits;
        /// <summary>
        /// Written by ChangeState from the caller's thread and from the worker, and read by the
        /// worker loop on every pass.
        /// </summary>
        private eOs32States _State;
        private Dictionary<string, IOsPluginTool> mToolListe;
        private Dictionary<string, IOsPluginChild> mChildren;

        private FunctionList _FunctionList;

        private IOsDevicePlugInBase mDevice;
        private Scheduler mScheduler;

        private BgW mBgW;

        private melleria.protocol.Lecom.LecomStandard.Code _CodeStandardVersion = new melleria.protocol.Lecom.LecomStandard.Code("98");
        /// <summary>
        /// Bound to the shared wrapper in Init. In cCONNECTING its Value is the family string
        /// looked up in PermittedUnits.
        /// </summary>
        private UnitInfo _UnitInfoStandardVersion = new UnitInfo("StandardVersion", "StandardVersion", "98", new IsEqualityUnitFamily());

        private Os32FileWrapper mOs32Wrapper = new Os32FileWrapper();
        #endregion

        #region Properties
        public override string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public override IMailBox MailBox
        {
            get { return mOs32Wrapper.MailBox; }
        }

        /// <summary>
        /// The setter casts to MM640_TestForm and hands it this plugin's Scheduler, so only that
        /// form type can be assigned. OnInterfaceUpdateHeadline relies on the same cast.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new Form Interface
        {
            get { return _Interface; }
            set
            {
                _Interface = value;
                ((MM640_TestForm)_Interface).Scheduler = mScheduler;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public override bool IsRunning
        {
            get { return mIsRunning; }
        }

        /// <summary>
        /// Does nothing while the worker is busy, so repeated calls neither restart it nor reset
        /// the state, and it returns true either way. The worker idles in cOFFLINE until Connecting
        /// or Reinit is called.
        /// </summary>
        public override bool Start()
        {
            if (!mBgW.IsBusy)
            {
                ChangeState(eOs32States.cOFFLINE);
                mBgW.RunWorkerAsync();
            }
            return true;
        }

        /// <summary>
        /// A running worker is only asked to cancel; the loop sees the request at its next pass,
        /// and IsCompleted turns true once OnCompleted runs. With no worker running, the state
        /// drops straight to cDOWN.
        /// </summary>
        public override void Stop()
        {
            if (mBgW.IsBusy)
            {
                mIsCompleted = false;
                mBgW.CancelAsync();
            }
            else
                ChangeState(eOs32States.cDOWN);
        }

        public bool IsCompleted
        {
            get { return mIsCompleted; }
        }

        /// <summary>
        /// Runs when CallBack returns, whether through a cancel, through a state the loop has no
        /// case for, or through an exception leaving the loop, which is shown as an ERROR headline.
        /// </summary>
        private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mIsRunning = false;
            if (e.Error != null)
                OnInterfaceUpdateHeadline("ERROR: " + e.Error.Message);
            mIsCompleted = true;
        }

        public bool Init()
        {
            return false;
        }

        public bool LoadConfig(string FullPath)
        {
            return false;
        }

        public UnitListBase PermittedUnits
        {
            get { return _PermittedUnits; }
            set { _PermittedUnits = value; }
        }

        public bool IsEmpty
        {
            get { return true; }
        }

        public event EventHandler<StateChangeEventArgs> StateChanged;
        protected virtual void OnStateChanged(Object objSrc, StateChangeEventArgs args)
        {
            if (StateChanged != null)
                StateChanged(objSrc, args);
        }

        public eOs32States State
        {
            get { return _State; }
        }

        /// <summary>
        /// Raises StateChanged only for a real change, passing the old and new state. When CallBack
        /// calls it, the event fires on the worker thread, so handlers that touch controls have to
        /// marshal to the UI thread.
        /// </summary>
        private void ChangeState(eOs32States NewState)
        {
            if (_State != NewState)
            {
                StateChangeEventArgs Argument = new StateChangeEventArgs(_State, NewState);
                _State = NewState;
                OnStateChanged(this, Argument);
            }
        }

        public Dictionary<string, IOsPluginTool> ToolListe
        {
            get { return mToolListe; }
        }

        public Dictionary<string, IOsPluginChild> Children
        {
            get { return mChildren; }
        }

        /// <summary>
        /// Assigning a list binds it to this plugin's file wrapper, while null is stored without
        /// binding. cCONNECTING calls Init on the list without a null check.
        /// </summary>
        public FunctionList Functions 
        { 
            get { return _FunctionList; }
            set {
                _FunctionList = value;
                if (_FunctionList != null)
                    _FunctionList.SetFileWrapper(ref mOs32Wrapper);
                }
        }

        /// <summary>
        /// Setup takes the wrapper by ref as an IFile, and a ref argument must be a variable of
        /// exactly that type, hence the local. cSEARCHING reads Device.IsVirtuelDevice whenever a
        /// ping fails, so a device must be set before searching.
        /// </summary>
        public IOsDevicePlugInBase Device
        {
            get { return mDevice; }
            set
            {
                mDevice = value;
                if (value != null)
                {
                    IFile Wrapper = mOs32Wrapper;
                    mDevice.Setup(ref Wrapper);
                }
                mOs32Wrapper.Device = value;
            }
        }

        public Os32FileWrapper Os32Wrapper
        {
            get { return mOs32Wrapper; }
        }
        #endregion

        public Os32Plugin()
        {
            Init(GetType().Name, null);
        }

        public Os32Plugin(string Name)
        {
            Init(Name, null);
        }

        public Os32Plugin(string Name, Form Control)
        {
            Init(Name, Control);
        }

        /// <summary>
        /// mName is set first because InitBgW and the Scheduler both take Name. The worker created
        /// here is reused by every Start.
        /// </summary>
        private void Init(string Name, Form Control)
        {
            mName = Name;

            mMailPipe = new MailBoxPipe();

            mOs32Wrapper.UpdateNameEvent += new Os32FileWrapper.UpdateNameHandler(mOs32Wrapper_UpdateNameEvent);

            InitBgW();

            mIsCompleted = false;
            _Interface = Control;
            mIsRunning = false;
            mScheduler = new Scheduler(this.Name);
            mChildren = new Dictionary<string, IOsPluginChild>();
            mToolListe = new Dictionary<string, IOsPluginTool>();

            _UnitInfoStandardVersion.SetFileWrapper(ref mOs32Wrapper);
            mDevice = null;
        }

        /// <summary>
        /// Cancels a still-running worker, unhooks OnCompleted and disposes the worker before
        /// clearing the children.
        /// </summary>
        ~Os32Plugin()
        {
            if (mBgW.IsBusy)
                mBgW.CancelAsync();
            mBgW.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnCompleted);
            mBgW.Dispose();

            mChildren.Clear();
        }

        /// <summary>
        /// Connecting and Reinit only switch to cSEARCHING; the worker loop, once started, does the
        /// search on its next pass.
        /// </summary>
        public void Connecting()
        {
            ChangeState(eOs32States.cSEARCHING);
        }

        public void Reinit()
        {
            ChangeState(eOs32States.cSEARCHING);
        }

        private void InitBgW()
        {
            // Create new BWB
            mBgW = new BgW(CallBack, Name);

            // Register OnCompleted Event
            mBgW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnCompleted);

            // Supports for Notification and Cancellation
            mBgW.WorkerSupportsCancellation = true;
            mBgW.WorkerReportsProgress = true;

            // ChangeState
            ChangeState(eOs32States.cDOWN);
        }

        void OnInterfaceUpdateHeadline(string NewInfo)
        {
            if (_Interface != null)
                ((MM640_TestForm)_Interface).UpdateHeadline(NewInfo);
        }

        /// <summary>
        /// Each iteration checks for a cancel first and then acts on _State. States without a case,
        /// such as cDOWN, end the loop and the worker.
        /// </summary>
        private void CallBack(object sender, DoWorkEventArgs e)
        {
            Boolean run = true;
            IBaseOperation _Operation;

            while (run)
            {
                if (mBgW.CancellationPending)
                {
                    e.Cancel = true;
                    run = false;
                    mIsRunning = false;
                }
                else
                {
                    mIsRunning = true;

                    switch (_State)
                    {
                        case eOs32States.cOFFLINE:
                            OnInterfaceUpdateHeadline("Offline");
                            Thread.Sleep(50);
                            break;

                        // Retries on every pass until the ping answers. A virtual device that
                        // doesn't answer sends the loop back to cOFFLINE, where it waits for
                        // another Connecting or Reinit.
                        case eOs32States.cSEARCHING:
                            OnInterfaceUpdateHeadline("Searching unit ....");
                            if (mOs32Wrapper.Ping())
                            {
                                OnInterfaceUpdateHeadline("Searching unit .... found");
                                Thread.Sleep(50);
                                ChangeState(eOs32States.cCONNECTING);
                            }
                            else
                            {
                                if (mOs32Wrapper.Device.IsVirtuelDevice)
                                {
                                    ChangeState(eOs32States.cOFFLINE);
                                    OnInterfaceUpdateHeadline("Offline");
                                }
                                Thread.Sleep(50);
                            }
                            break;

                        case eOs32States.cCONNECTING:
                            // Erst einmal prüfen, ob ein cancel vorliegt
                            if (!mBgW.CancellationPending)
                            {
                                OnInterfaceUpdateHeadline("Search  unit info");

                                // Jeder Controller unterstützt die UnitFamily, ein Aufruf dieser Funktion reicht zur Unterscheidung der Klassen aus.
                                if (_UnitInfoStandardVersion.Read() < 0)
                                {
                                    // A negative Read result counts as failure, and like every
                                    // failure in this state it waits one second and returns to
                                    // cSEARCHING to ping and check again.
                                    OnInterfaceUpdateHeadline("ERROR: Load unitinfos failed");
                                    Thread.Sleep(1000);
                                    ChangeState(eOs32States.cSEARCHING);
                                    break;
                                }

                                // A null PermittedUnits throws here, outside the try that guards
                                // cRUNNING, and ends the worker.
                                string Family = _UnitInfoStandardVersion.Value;
                                if (!_PermittedUnits.Contains(Family))
                                {
                                    OnInterfaceUpdateHeadline("ERROR: The OS60 adjust tool is not suitable for the connected unit >" + Family + "<.");
                                    Thread.Sleep(1000);
                                    ChangeState(eOs32States.cSEARCHING);
                                    break;
                                }

                                OnInterfaceUpdateHeadline("The OS60 adjust tool is suitable for the connected unit >" + Family + "<.");
                                Thread.Sleep(500);

                                if (!_FunctionList.Init())
                                {
                                    OnInterfaceUpdateHeadline("ERROR: could not read data for initialisation ....");
                                    Thread.Sleep(1000);
                                    ChangeState(eOs32States.cSEARCHING);
                                }
                                else
                                {
                                    OnInterfaceUpdateHeadline("Running ....");
                                    Thread.Sleep(1000);
                                    ChangeState(eOs32States.cRUNNING);
                                }
                            }
                            break;

                        // Walks the functions in order, and a failed CycleUpdate sends the loop
                        // back to cSEARCHING. After each successful update the Scheduler is asked
                        // for an operation. When it gives one, its StartInfo is shown, the
                        // operation runs, and ErrorInfo is shown for a negative result or
                        // ReadyInfo otherwise. The pass then ends early, and the remaining
                        // functions wait for the next pass.
                        case eOs32States.cRUNNING:
                            try
                            {
                                ISchedulerOutPut Liste = mScheduler;
                                if (_FunctionList != null)
                                {
                                    foreach (Function _CurrentFunctionList in _FunctionList.Functions)
                                    {
                                        if (!_CurrentFunctionList.CycleUpdate())
                                        {
                                            ChangeState(eOs32States.cSEARCHING);
                                            OnInterfaceUpdateHeadline("Connection lost. Starting searching ....");
                                            Thread.Sleep(1000);
                                            break;
                                        }

                                        _Operation = Liste.GetOperation(1);
                                        if (_Operation != null)
                                        {
                                            OnInterfaceUpdateHeadline(_Operation.StartInfo);
                                            if (_Operation.Execute() < 0)
                                                OnInterfaceUpdateHeadline(_Operation.ErrorInfo);
                                            else
                                                OnInterfaceUpdateHeadline(_Operation.ReadyInfo);
                                            Thread.Sleep(1000);
                                            // The state is already cRUNNING here, so this raises
                                            // no event unless another thread changed the state
                                            // meanwhile.
                                            ChangeState(eOs32States.cRUNNING);
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception while running drops the loop to cOFFLINE and
                                // discards the message. The worker keeps looping, idle until
                                // Connecting or Reinit.
                                string Dummy = ex.Message;
                                ChangeState(eOs32States.cOFFLINE);
                            }
                            break;
                        default:
                            run = false;
                            mIsRunning = false;
                            break;
                    }
                }
            }
        }

        void mOs32Wrapper_UpdateNameEvent(object sender, string e)
        {
        }

        /// <summary>
        /// Repeats SourceString Number times, so 3 and "ab" give "ababab"; zero or a negative
        /// Number gives an empty string.
        /// </summary>
        private string AddString(int Number, string SourceString)
        {
            string prev = "";
            for (int i = 0; i < Number; i++)
                prev += SourceString;
            return prev;
        }

        /// <summary>
        /// Shows a Yes/No warning box and returns the button chosen.
        /// </summary>
        private DialogResult UserMessageBox(string msg, string caption)
        {
            MessageBoxButtons btn;
            btn = MessageBoxButtons.YesNo;

            return MessageBox.Show(msg, caption, btn, MessageBoxIcon.Warning);
        }
    }
}
