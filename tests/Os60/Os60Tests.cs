using System;
using System.Reflection;
using melleria.Os32PlugIns;
using melleria.Update;
using Xunit;

namespace melleria.Tests.Os60
{
    public class Os60Tests
    {
        // L7: the translator's two directions map the unit's indices and the PC's texts.
        [Fact]
        public void TranslatorMapsBothWays()
        {
            Translator T = new Translator();
            Assert.Equal(5, T.PcToOs32.Baud("19200"));
            Assert.Equal("19200", T.Os32ToPc.Baud(5));
            Assert.Equal(-1, T.PcToOs32.Baud("115200"));
            Assert.Equal(T.PcToOs32.SerialSettings("7Odd1"), 2);
            Assert.Equal("7Odd1", T.Os32ToPc.SerialSettings(2));
        }

        // O5: the per-file address keeps the update server's port.
        [Fact]
        public void UpdateRootUriKeepsPort()
        {
            UpdateDataWeb Web = (UpdateDataWeb)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(UpdateDataWeb));
            MethodInfo GetRootUri = typeof(UpdateDataWeb).GetMethod("GetRootUri", BindingFlags.NonPublic | BindingFlags.Instance);
            Uri Root = (Uri)GetRootUri.Invoke(Web, new object[] { new Uri("http://127.0.0.1:8000/Data/Docs/Os60FileListDocs.xml"), "Os60FileListDocs.xml" });
            Assert.Equal("http://127.0.0.1:8000/Data/Docs/", Root.AbsoluteUri);
        }
    }
}
