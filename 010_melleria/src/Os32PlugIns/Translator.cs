/*
 * Bundles one PcToOs32 and one Os32ToPc under a name, so callers can convert in both directions
 * through a single object.
 */
using System;

namespace melleria.Os32PlugIns
{
	public class Translator
	{
		private string mName;

        /// <summary>
        /// Both converters are created when the Translator is constructed, and the same instances
        /// are returned for its whole lifetime.
        /// </summary>
        private PcToOs32 mPcToOs32 = new PcToOs32();
        private Os32ToPc mOs32ToPc = new Os32ToPc();

        public string Name
        {
            get
            {
                return (mName);
            }
        }

        public PcToOs32 PcToOs32
        {
            get
            {
                return (mPcToOs32);
            }
        }

        public Os32ToPc Os32ToPc
        {
            get
            {
                return (mOs32ToPc);
            }
        }


        public Translator()
        {
            // Without an explicit name, the Translator is named after its runtime type.
            InitData(GetType().Name);
        }

        public Translator(String Name)
        {
            InitData(Name);
        }

        private void InitData(String Name)
        {
            mName = Name;
        }
	}
}
