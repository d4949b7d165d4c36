/*
 * Groups four Function objects that share one file wrapper and one click handler, with one of them
 * marked active through Index. Init and Write run over all four in order and stop at the first
 * failure. OperationTransmit wraps a fixed sequence for an Operation with start, success and error
 * texts. First all four functions are written. Then "1" goes to the _CodeActivateData code and
 * then to the _CodeStoreEeprom code. Last, all four are read back.
 */
using System;
using System.Windows.Forms;

using melleria.MMConfigfile;
using melleria.protocol.Lecom;
using Code = melleria.protocol.Lecom.LecomStandard.Code;

namespace melleria.MM640_Config
{
    public class FunctionList
    {
        /// <summary>
        /// There are always four entries; the indexer and Index both keep to 0..3.
        /// </summary>
        private Function[] _Functions = new Function[4];
        private int _Index = 0;
        private Os32FileWrapper _FileWrapper;
        Code _CodeActivateData = new Code("67");
        Code _CodeStoreEeprom = new Code("68");
        private Operation _OperationTransmit;

        // Konstruktor
        public FunctionList()
        {
            InitData();
        }
        private void InitData()
        {
            for (int i = 0; i < 4; i++)
            {
                _Functions[i] = new Function();
                _Functions[i].Index = i;
            }
            // Function 0 starts active, matching _Index 0.
            _Functions[_Index].IsActive = true;
            InitOperationTransmit();
        }

        // direkter Zugriff auf ein _Functions
        public Function this[int i]
        {
            get
            {
                // Out-of-range indices are clamped, e.g. 7 addresses function 3.
                if (i < 0)
                { i = 0; }
                if (i > 3)
                { i = 3; }
                return _Functions[i];
            }
            // A Function stored through the setter only gets the wrapper or click handler when
            // those are assigned again.
            set
            {
                if (i < 0)
                { i = 0; }
                if (i > 3)
                { i = 3; }
                _Functions[i] = value;
            }
        }

        // Objekte schreibgeschützt
        public Function[] Functions
        {
            get { return _Functions; }
        }
        public int Index
        {
            get { return _Index; }
            set
            {
                // Values outside 0..3 are ignored. Otherwise the old function is deactivated
                // before the new one is activated, so this class keeps one function flagged.
                if (value >= 0 && value <= 3)
                {
                    _Functions[_Index].IsActive = false;
                    _Index = value;
                    _Functions[_Index].IsActive = true;
                }
            }
        }
        public Code CodeActivateData
        {
            get { return _CodeActivateData; }
        }
        public Code CodeStoreEeprom
        {
            get { return _CodeStoreEeprom; }
        }

        public void SetFileWrapper(ref Os32FileWrapper Source)
        {
            _FileWrapper = Source;
            // Every function gets the same wrapper that OpTransmit uses for its two code writes.
            foreach (Function F in _Functions)
            {
                F.SetFileWrapper(ref Source);
            }
        }

        //EventHandler für Click (ist in Design-Ebene nur für die rstem 4 Felder verfügbar, dann aber alle Felder abgedeckt)
        public EventHandler EventHandle_Click
        {
            // Reports only the handler of function 0.
            get { return _Functions[0].EventHandle_Click; }
            set
            {
                if (value != null)
                {
                    foreach (Function F in _Functions)
                    {
                        F.EventHandle_Click = value;
                    }
                }
            }
        }
        public void UpdateAnzeigeLabel()
        {
            // Only the function at Index is asked to update the label.
            _Functions[_Index].UpdateAnzeigeLabel();
        }

        public void Scaling()
        {
            _Functions[0].Scaling();
            _Functions[1].Scaling();
            _Functions[2].Scaling();
            _Functions[3].Scaling();
        }
        public void Scaling(int Abstand)
        {
            _Functions[0].Scaling(Abstand);
            _Functions[1].Scaling(Abstand);
            _Functions[2].Scaling(Abstand);
            _Functions[3].Scaling(Abstand);
        }
 
        public bool Init()
        {
            // Stops at the first function whose Init fails, so later functions are not read.
            foreach (Function F in _Functions)
            {
                if(!F.Init())
                {
                    return false;
                }
            }
            return true;
        }
        public bool Write()
        {
            foreach (Function F in _Functions)
            {
                if (!F.Write())
                {
                    return false;
                }
            }
            return true;
        }
        private int OpTransmit()
        {
            // Returns -1 when there is no wrapper or when writing or re-reading the functions
            // fails. A negative code from either wrapper write is passed on unchanged, and 1 means
            // the whole sequence ran.
            int Retval = -1;
            if (_FileWrapper == null)
            {
                return -1;
            }
            if (!Write())
            {
                return Retval;
            }
            // Only reached after all four functions were written. The store write below only runs
            // if this one succeeded.
            if ((Retval = _FileWrapper.Write(_CodeActivateData, "1")) < 0)
            {
                return Retval;
            }
            if ((Retval = _FileWrapper.Write(_CodeStoreEeprom, "1")) < 0)
            {
                return Retval;
            }
            // Re-reading all functions is the last step, and its failure also gives -1.
            if (!Init())
            {
                return -1;
            }
            return 1;
        }
        private void InitOperationTransmit()
        {
            // Field initializers run before the constructor body, so the three texts declared
            // below are already set when this runs.
            _OperationTransmit = new Operation("OperationTransmit", new Func<int>(OpTransmit), _OpTransmitStartInfo, _OpTransmitReadyInfo, _OpTransmitErrorInfo);
        }
        public Operation OperationTransmit
        {
            get { return _OperationTransmit; }
        }
        private string _OpTransmitStartInfo = "Start: starting the parameter saving ...";
        private string _OpTransmitReadyInfo = "Success: parameter saving succesful ...";
        private string _OpTransmitErrorInfo = "ERROR: parameter saving failed ...";

    }// end: class FunctionList

}
