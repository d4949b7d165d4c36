/*
 * Holds an operation whose name, action and Start, Ready and Error texts are fixed at construction
 * rather than taken from the type name, each constructor storing them through InitData. Test is
 * not overridden and still returns the type name, not Name.
 */
using System;
using melleria.protocol.Lecom;

namespace melleria.MM640_Config
{
    public class Operation : BaseOperation
    {
        private string _Name;
        private Func<int> _Execute;
        private string _StartInfo;
        private string _ReadyInfo;
        private string _ErrorInfo;

        public override string Name 
        { 
            get { return _Name; }
        }

        public override Func<int> Execute
        {
            get { return _Execute; }
        }

        /// <summary>
        /// Execute stays null here, so invoking Execute() on such an operation throws a
        /// NullReferenceException, and the three info texts are empty.
        /// </summary>
        public Operation()
        {
            string NULL = string.Empty;
            InitData(this.GetType().Name, null, NULL, NULL, NULL);
        }

        /// <summary>
        /// The info texts are empty strings, so any headline showing them for this operation is
        /// blank.
        /// </summary>
        public Operation(string Name, Func<int> Execute)
        {
            string NULL = string.Empty;
            InitData(Name, Execute, NULL, NULL, NULL);
        }

        public Operation(string Name, Func<int> Execute, string StartInfo, string ReadyInfo, string ErrorInfo)
        {
            string NULL = string.Empty;
            InitData(Name, Execute, StartInfo, ReadyInfo, ErrorInfo);
        }

        private void InitData(string Name, Func<int> Execute, string StartInfo, string ReadyInfo, string ErrorInfo)
        {
            _Name = Name;
            _Execute = Execute;
            _StartInfo = StartInfo;
            _ReadyInfo = ReadyInfo;
            _ErrorInfo = ErrorInfo;
        }

        public override string StartInfo
        {
            get { return _StartInfo; }
        }

        public override string ReadyInfo
        {
            get { return _ReadyInfo; }
        }

        public override string ErrorInfo
        {
            get { return _ErrorInfo; }
        }
    }
}
