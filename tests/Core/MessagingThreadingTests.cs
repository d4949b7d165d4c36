/*
 * Checks how messages pass between threads: a MailBoxPipe's two ends deliver to each other in both
 * directions, a lone MailBoxBase turns away null, a BgW worker runs until it is cancelled and
 * reports that, and a Scheduler hands an entry written on one thread to a reader on another.
 */
using System.Threading;
using melleria.Messaging;
using melleria.Threading;
using Xunit;

namespace melleria.Tests.Core
{
    /// <summary>
    /// Messages between threads, the background worker and the scheduler queue.
    /// </summary>
    public class MessagingThreadingTests
    {
        [Fact]
        public void PipeCarriesMessagesBothWaysInOrder()
        {
            using (var pipe = new MailBoxPipe("unit"))
            {
                // The last argument sets MessageId to 7; the second message is built without an id
                // and with null data.
                var request = new MessageBase(eMessagePriority.cPRIORITY_NORMAL, "serial", "unit", new AdminData(eAdminMessageCmds.cADMINCMD_GET_STATE, ""), 7);
                Assert.True(pipe.MailBoxExtern.Write(request));
                Assert.True(pipe.MailBoxExtern.Write(new MessageBase(eMessagePriority.cPRIORITY_HIGH, "serial", "unit", null)));
                // The extern end stays empty after both writes, because what it writes goes to the
                // intern end.
                Assert.True(pipe.MailBoxExtern.IsEmpty);

                IMessageBase first = pipe.MailBoxIntern.Read(100);
                Assert.Same(request, first);
                Assert.Equal(7ul, first.MessageId);
                Assert.Equal(eAdminMessageCmds.cADMINCMD_GET_STATE, ((IAdminMessageData)first.Data).Cmd);
                // The high-priority message is read second, after the normal one written before
                // it.
                Assert.Equal(eMessagePriority.cPRIORITY_HIGH, pipe.MailBoxIntern.Read(100).Priority);
                // Once nothing is left, Read with a 20 ms timeout gives null.
                Assert.Null(pipe.MailBoxIntern.Read(20));

                // A write on the intern end comes back out at the extern end, here as an error
                // reply.
                pipe.MailBoxIntern.Write(new MessageBase(eMessagePriority.cPRIORITY_LOW, "unit", "serial", new ErrorDataBase(-1, "timeout", "serial")));
                var error = (ErrorDataBase)pipe.MailBoxExtern.Read(100).Data;
                Assert.Equal("timeout", error.ErrorText);
            }
        }

        [Fact]
        public void MailBoxRefusesNothingButNull()
        {
            using (var box = new MailBoxBase("box"))
            {
                // Null is the one input Write turns away, and Read on an empty box gives null.
                Assert.False(box.Write(null));
                Assert.Null(box.Read());
            }
        }

        [Fact]
        public void WorkerRunsReportsAndCancels()
        {
            // A form made on this thread by another test leaves its context here, which only a
            // message loop would run: the completion is posted to a plain context instead.
            System.ComponentModel.AsyncOperationManager.SynchronizationContext = new SynchronizationContext();
            var done = new ManualResetEvent(false);
            bool cancelled = false;
            var worker = new BgW((sender, e) =>
            {
                // The worker is passed as its own argument so that the loop can poll
                // CancellationPending.
                var self = (BgW)e.Argument;
                while (!self.CancellationPending) { Thread.Sleep(5); }
                // Setting Cancel makes RunWorkerCompleted report Cancelled as true.
                e.Cancel = true;
            }, "test");
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerCompleted += (s, e) => { cancelled = e.Cancelled; done.Set(); };
            worker.RunWorkerAsync(worker);
            // The loop only ends on cancellation, so the worker is still busy right after it
            // starts.
            Assert.True(worker.IsBusy);
            worker.CancelAsync();
            // The 2000 ms limit keeps the test from hanging if the completion never arrives.
            Assert.True(done.WaitOne(2000));
            Assert.True(cancelled);
            worker.Dispose();
        }

        [Fact]
        public void SchedulerHandsEntriesToAnotherThread()
        {
            using (var scheduler = new Scheduler<string>("jobs"))
            {
                // The entry is written 50 ms later from another thread, so Read(2000) has to block
                // until it comes.
                new Thread(() => { Thread.Sleep(50); scheduler.Write("transmit"); }).Start();
                Assert.Equal("transmit", scheduler.Read(2000));
                Assert.True(scheduler.IsEmpty);
                // After the one entry has been taken, a 10 ms read gives null.
                Assert.Null(scheduler.Read(10));
            }
        }
    }
}
