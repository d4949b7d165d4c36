/*
 * Supplies default behaviour for operations run by the plugin worker. Name, Test and the Start,
 * Ready and Error texts all come from the runtime type name, and Execute returns a delegate that
 * always yields 1, a non-negative result.
 */
using System;
using melleria.protocol.Lecom;

namespace melleria.MM640_Config
{
    public abstract class BaseOperation : IBaseOperation
    {
        public virtual string Name
        {
            get { return this.GetType().Name; }
        }

        public virtual string Test()
        {
            return this.GetType().Name;
        }

        public virtual Func<int> Execute
        {
            get { return TestExecute; }
        }

        private int TestExecute()
        {
            return 1;
        }

        public virtual string StartInfo
        {
            get { return this.GetType().Name + " Start"; }
        }

        public virtual string ReadyInfo
        {
            get { return this.GetType().Name + " Ready";}
        }

        public virtual string ErrorInfo
        {
            get { return this.GetType().Name + " Error"; }
        }
    }
}
