/*
 * Checks how the Ime device hooks into its host window. Creating the device registers a message
 * processor with the host, WM_IME_SETCONTEXT messages fed to that processor raise Activated or
 * Deactivated depending on their wParam, and Dispose removes the processor again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.Input.GrapeCity.Framework.Input;
using Xunit;

namespace C1.Win.Tests.Input
{
    // The message routing of the IME device; imm32 itself does not exist under Mono.
    public class ImeTests
    {
        class Host : IWin32Window, IMessageWindow
        {
            /// <summary>
            /// Records every processor the device adds, so the test can feed messages to it
            /// directly and then see it removed.
            /// </summary>
            public readonly List<IMessageProcessor> Processors = new List<IMessageProcessor>();
            public IntPtr Handle => IntPtr.Zero;
            public void AddMessageProcessor(IMessageProcessor processor) => Processors.Add(processor);
            public void RemoveMessageProcessor(IMessageProcessor processor) => Processors.Remove(processor);
        }

        [Fact]
        public void ABidirectionalDeviceSeesItsHostsImeMessages()
        {
            var host = new Host();
            var ime = new Ime(host, ImeType.Bidirection);
            var events = new List<string>();
            ime.Activated += (s, e) => events.Add("activated");
            ime.Deactivated += (s, e) => events.Add("deactivated");

            var m = Message.Create(IntPtr.Zero, 0x0281 /* WM_IME_SETCONTEXT */, (IntPtr)1, IntPtr.Zero);
            // The single registered processor returns false for this message; a wParam of 1 raises
            // Activated, and the 0 sent next raises Deactivated.
            Assert.False(Assert.Single(host.Processors).PreProcess(ref m));
            m.WParam = IntPtr.Zero;
            host.Processors[0].PreProcess(ref m);
            Assert.Equal(new[] { "activated", "deactivated" }, events);

            ime.Dispose();
            Assert.Empty(host.Processors);
            // A host that cannot pass its messages gets a unidirectional device.
            Assert.Equal(ImeType.Unidirection, new Ime(new NativeWindow(), ImeType.Bidirection).ImeType);
        }
    }
}
