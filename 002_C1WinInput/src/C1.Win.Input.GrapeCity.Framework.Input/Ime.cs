using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using C1.Framework.Drawing.Gdi;
using LOGFONT = Win32Structs.LOGFONT;


namespace C1.Win.Input.GrapeCity.Framework.Input
{
    /// <summary>
    /// Represents the design independet part of IME device for GrapeCity products.
    /// </summary>
    public sealed partial class Ime : IDisposable
    {
        #region Ime's Constants

        /// <summary>
        /// This bounds the candidate window array and the lParam bits examined in IMN candidate
        /// notifications.
        /// </summary>
        private const int MAX_CANDIDATE_WINDOWS = 4;

        private const int WM_IME_STARTCOMPOSITION = 0x010D;
        private const int WM_IME_ENDCOMPOSITION = 0x010E;
        private const int WM_IME_COMPOSITION = 0x010F;
        private const int WM_IME_SETCONTEXT = 0x0281;
        private const int WM_IME_NOTIFY = 0x0282;
        private const int WM_IME_CONTROL = 0x0283;
        private const int WM_IME_COMPOSITIONFULL = 0x0284;

        private const int IMN_CLOSESTATUSWINDOW = 0x0001;
        private const int IMN_OPENSTATUSWINDOW = 0x0002;
        private const int IMN_CHANGECANDIDATE = 0x0003;
        private const int IMN_CLOSECANDIDATE = 0x0004;
        private const int IMN_OPENCANDIDATE = 0x0005;
        private const int IMN_SETCONVERSIONMODE = 0x0006;
        private const int IMN_SETSENTENCEMODE = 0x0007;
        private const int IMN_SETOPENSTATUS = 0x0008;

        private const int IMC_CLOSESTATUSWINDOW = 0x0021;
        private const int IMC_OPENSTATUSWINDOW = 0x0022;

        private const int GCL_CONVERSION = 1;
        private const int GCL_REVERSECONVERSION = 2;

        private const int GCS_COMPREADSTR = 0x0001;
        private const int GCS_COMPREADATTR = 0x0002;
        private const int GCS_COMPREADCLAUSE = 0x0004;
        private const int GCS_COMPSTR = 0x0008;
        private const int GCS_COMPATTR = 0x0010;
        private const int GCS_COMPCLAUSE = 0x0020;
        private const int GCS_CURSORPOS = 0x0080;
        private const int GCS_DELTASTART = 0x0100;
        private const int GCS_RESULTREADSTR = 0x0200;
        private const int GCS_RESULTREADCLAUSE = 0x0400;
        private const int GCS_RESULTSTR = 0x0800;
        private const int GCS_RESULTCLAUSE = 0x1000;

        /// <summary>
        /// Sets the composition string and the reading string in one call.
        /// </summary>
        private const int SCS_SETSTR = GCS_COMPREADSTR | GCS_COMPSTR;
        private const int SCS_RECONVERTSTRING = 0x00010000;
        private const int SCS_QUERYRECONVERTSTRING = 0x00020000;

        private const int NI_OPENCANDIDATE = 0x0010;
        private const int NI_CLOSECANDIDATE = 0x0011;
        private const int NI_SELECTCANDIDATESTR = 0x0012;
        private const int NI_COMPOSITIONSTR = 0x0015;
        private const int NI_SETCANDIDATE_PAGESTART = 0x0016;
        private const int NI_SETCANDIDATE_PAGESIZE = 0x0017;

        private const int CPS_COMPLETE = 0x0001;
        private const int CPS_CONVERT = 0x0002;
        private const int CPS_REVERT = 0x0003;
        private const int CPS_CANCEL = 0x0004;

        private const int CFS_RECT = 0x0001;
        private const int CFS_POINT = 0x0002;
        private const int CFS_CANDIDATEPOS = 0x0040;

        private const int IGP_SETCOMPSTR = 0x0014;
        private const int SCS_CAP_SETRECONVERTSTRING = 0x0004;

        #endregion

        #region Ime's Constructors

        private IWin32Window _host;
        private ImeType _type;
        private bool _isDisposed;
        private ImeMessageProcessor _processor;
        /// <summary>
        /// The status window of this IME device.
        /// </summary>
        private ImeStatusWindow _statusWindow;
        /// <summary>
        /// The composition window of this IME device.
        /// </summary>
        private ImeCompositionWindow _compositionWindow = null;
        private ImeCandidateWindow[] _candidateWindows = new ImeCandidateWindow[MAX_CANDIDATE_WINDOWS];
        /// <summary>
        /// The candidate window collection of this IME device.
        /// </summary>
        private ImeCandidateWindowCollection _candidateWindowCollection = null;
        private ImeContext _customImeContext;

        /// <summary>
        /// Create a IME device use default IME device type.
        /// </summary>
        /// <param name="imeHost">The host of the IME device.</param>
        public Ime(IWin32Window imeHost)
            : this(imeHost, ImeType.Unidirection)
        {
        }
        /// <summary>
        /// Create a IME device.
        /// </summary>
        /// <param name="imeHost">The host of the IME device.</param>
        /// <param name="imeType">The ImeType of the IME device. Unidirection is default,if passed Bidirectoin, and it's host not IMessageWindow, the Imedevice's type will be downgraded to Unidirection.</param>
        public Ime(IWin32Window imeHost, C1.Win.Input.GrapeCity.Framework.Input.ImeType imeType)
        {
            _host = imeHost;
            _processor = new ImeMessageProcessor(this);
            // check whether we should support bidirection IME device.
            if (imeType == ImeType.Bidirection && _host is IMessageWindow)
            {
                _type = ImeType.Bidirection;
                // register for the pre/post process for Imm32.
                (_host as IMessageWindow).AddMessageProcessor(_processor);
            }
            else
            {
                // this IME device is unidirection, we pass the messages to host.
                // the ime windows simply send SendMessage to the host.
                // the host must support the Imm32 messages.
                _type = ImeType.Unidirection;
            }
        }

        #endregion

        #region Ime's Properties

        /// <summary>
        /// Gets the device type.
        /// </summary>
        public C1.Win.Input.GrapeCity.Framework.Input.ImeType ImeType { get { return _type; } }
        /// <summary>
        /// Gets or sets the input language.
        /// </summary>
        public InputLanguage Language
        {
            get { return InputLanguage.CurrentInputLanguage; }
            set
            {
                // Setting the language is silently ignored while the device is not active.
                if (IsActive)
                    InputLanguage.CurrentInputLanguage = value;
            }
        }

        /// <summary>
        /// Whether the ime device is the active device.
        /// </summary>
        public bool IsActive
        {
            // The device counts as active when its host is the active window, or when the host is
            // a Control that has focus.
            get { return (!_isDisposed && (_host.Handle == NativeMethods.GetActiveWindow() || (_host is Control && ((Control)_host).Focused))); }
        }
        /// <summary>
        /// Whether the device is editing.
        /// </summary>
        public bool IsEditing
        {
            // Both getters create their window on first use. The result is true only when a valid
            // context exists and the composition string is not empty.
            get { return StatusWindow.Visible && CompositionWindow.Visible; }
        }

        /// <summary>
        /// Gets the status window IME device.
        /// </summary>
        public ImeStatusWindow StatusWindow
        {
            // The constructor stores itself in _statusWindow, so the first call creates and caches
            // the window and later calls return the same one.
            get { return _statusWindow == null ? new ImeStatusWindow(this) : _statusWindow; }
        }

        /// <summary>
        /// Gets the composition window of IME device.
        /// </summary>
        public ImeCompositionWindow CompositionWindow
        {
            // The constructor stores itself in _compositionWindow, so this creates the window once
            // and then returns the cached instance.
            get { return _compositionWindow == null ? new ImeCompositionWindow(this) : _compositionWindow; }
        }
        /// <summary>
        /// Gets the candidate windows of IME device.
        /// </summary>
        public ImeCandidateWindowCollection CandidateWindows
        {
            // The constructor stores itself in _candidateWindowCollection, so only one collection
            // ever exists per device.
            get { return _candidateWindowCollection == null ? new ImeCandidateWindowCollection(this) : _candidateWindowCollection; }
        }

        /// <summary>
        /// Get or stet the IME enable.
        /// </summary>
        public bool Enable
        {
            // The device is enabled exactly when it holds no custom context of its own.
            get { return _customImeContext == null; }
            set
            {
                if (value)
                {
                    if (Enable)
                        return;
                    // The field is cleared before the context is re-enabled and disposed.
                    // Re-enabling first makes Dispose restore the window's original context.
                    ImeContext context = _customImeContext;
                    _customImeContext = null;
                    context.Enable = true;
                    context.Dispose();
                    StatusWindow.OnStatusChanged(EventArgs.Empty);
                }
                else
                {
                    // Any earlier custom context is disposed first, so at most one exists when the
                    // new disabled one is created.
                    if (!Enable)
                    {
                        ImeContext context2 = _customImeContext;
                        _customImeContext = null;
                        context2.Dispose();
                    }
                    // The new context stays alive while the device is disabled. Disposing it, or
                    // setting Enable to true, restores the IME.
                    _customImeContext = new ImeContext(this);
                    _customImeContext.Enable = false;
                    StatusWindow.OnStatusChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Ime's Methods
        /// <summary>
        /// Gets the conversion list of a reading string.
        /// </summary>
        /// <param name="readingString">The reading string to convert.</param>
        /// <returns>the conversion list.</returns>
        public string[] ConvertToConversionList(string readingString)
        {
            return ConvertToConversionList(readingString, false);
        }
        /// <summary>
        /// Gets the reverse stirng of a result string.
        /// </summary>
        /// <param name="resultString">The result string to convert.</param>
        /// <returns>The reverse string.</returns>
        public string[] ConvertToReverseConversionList(string resultString)
        {
            return ConvertToConversionList(resultString, true);
        }
        private string[] ConvertToConversionList(string str, bool reverse)
        {
            if (str == null || str == string.Empty)
                return new string[0];
            using (ImeContext context = new ImeContext(this))
            {
                if (!context.IsValid)
                    return new string[0];
                int ime_conversion_mode = reverse ? GCL_REVERSECONVERSION : GCL_CONVERSION;
                // Keyboard layout of the current thread.
                int default_capacity = NativeMethods.GetKeyboardLayout(0);
                // Get the required capacity for candidate list.
                int required_capacity = NativeMethods.ImmGetConversionList(default_capacity, context.Handle, str, IntPtr.Zero, 0, ime_conversion_mode);
                if (required_capacity <= 0)
                    return new string[0];

                // Get the candidate list.
                IntPtr candidate_list = Marshal.AllocHGlobal(required_capacity);
                NativeMethods.ImmGetConversionList(default_capacity, context.Handle, str, candidate_list, required_capacity, ime_conversion_mode);
                // Marshal the candidate list.
                int candidate_count = Marshal.ReadInt32(candidate_list, 8);
                int[] candidate_offsets = new int[candidate_count + 1];
                for (int i = 0; i < candidate_count; i++)
                {
                    candidate_offsets[i] = Marshal.ReadInt32(candidate_list, i * 4 + 24);
                }
                // The extra slot closes the last candidate, so every candidate's length is the
                // next offset minus its own. For example, offsets 32 and 40 give the first
                // candidate 8 bytes, and the last one runs to the end of the block.
                candidate_offsets[candidate_count] = required_capacity + 1;
                string[] candidates = new string[candidate_count];
                for (int i = 0; i < candidate_count; i++)
                {
                    int candidate_length = candidate_offsets[i + 1] - candidate_offsets[i];
                    int candidate_offset = candidate_offsets[i];
                    byte[] bytes = new byte[candidate_length];
                    for (int j = 0; j < candidate_length; j++)
                        bytes[j] = Marshal.ReadByte(candidate_list, candidate_offset++);
                    // The list comes back in the ANSI code page, so it is decoded with
                    // Encoding.Default. A char array as long as the byte count is always big
                    // enough, because each char takes at least one byte.
                    Decoder decoder = Encoding.Default.GetDecoder();
                    char[] chars = new char[candidate_length];
                    decoder.GetChars(bytes, 0, candidate_length, chars, 0);
                    candidates[i] = new string(chars);
                    // Each slice holds the candidate's terminating null and anything after it, so
                    // only the text up to the first '\0' is kept.
                    candidates[i] = candidates[i].Substring(0, candidates[i].IndexOf('\0'));
                }

                // Released unmanaged memory.
                Marshal.FreeHGlobal(candidate_list);

                // Remove the repeating candidates.
                List<string> candidateList = new List<string>();
                foreach (string candidate in candidates)
                {
                    if (!candidateList.Contains(candidate))
                        candidateList.Add(candidate);
                }

                return candidateList.ToArray();
            }
        }

        /// <summary>
        /// Simulate an Hot key which can be processed by IME.
        /// </summary>
        /// <param name="hotKey">The Hot key to simulate.</param>
        public void SimulateHotKey(ImeHotKeys hotKey)
        {
            // The hot key is simulated only while the device is active, and is otherwise ignored.
            if (IsActive)
                NativeMethods.ImmSimulateHotKey(_host.Handle, (int)hotKey);
        }

        #region PreWindowsMessage and PostWindowsMessage

        private bool PreProcessMessage(ref Message m)
        {
            switch (m.Msg)
            {
                // Only windows that have already been created receive messages. The fields are
                // read directly so that dispatching never creates a window.
                case WM_IME_NOTIFY:
                    if (_statusWindow != null)
                        _statusWindow.DispatchMessage(ref m);
                    if (_compositionWindow != null)
                        _compositionWindow.DispatchMessage(ref m);
                    if (_candidateWindowCollection != null)
                        _candidateWindowCollection.ProcessMessage(ref m);
                    foreach (ImeCandidateWindow candidateWindow in _candidateWindows)
                    {
                        if (candidateWindow != null)
                            candidateWindow.DispatchMessage(ref m);
                    }
                    break;
                case WM_IME_SETCONTEXT:
                    {
                        // A nonzero wParam means the host is being activated. Activated is raised
                        // before the windows see the message, and Deactivated after.
                        if (m.WParam != IntPtr.Zero)
                            OnActivated(EventArgs.Empty);

                        if (_statusWindow != null)
                            _statusWindow.DispatchMessage(ref m);
                        if (_compositionWindow != null)
                            _compositionWindow.DispatchMessage(ref m);

                        foreach (ImeCandidateWindow candidateWindow in _candidateWindows)
                        {
                            if (candidateWindow != null)
                                candidateWindow.DispatchMessage(ref m);
                        }
                        if (m.WParam == IntPtr.Zero)
                            OnDeactivated(EventArgs.Empty);
                    }
                    break;
                case WM_IME_STARTCOMPOSITION:
                case WM_IME_ENDCOMPOSITION:
                case WM_IME_COMPOSITION:
                case WM_IME_COMPOSITIONFULL:
                    if (_compositionWindow != null)
                        _compositionWindow.DispatchMessage(ref m);
                    break;
            }
            // Always returns false, so the host still processes every IME message itself.
            return false;
        }

        private void PostProcessMessage(ref Message m)
        {
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Dispose the IME device.
        /// </summary>
        public void Dispose()
        {
            // The custom context is re-enabled before disposal so the host window gets its own IME
            // context back.
            if (_customImeContext != null)
            {
                _customImeContext.Enable = true;
                _customImeContext.Dispose();
                _customImeContext = null;
            }
            // Unregister only in bidirection mode, matching the constructor, which registers the
            // processor only then.
            if (_type == ImeType.Bidirection)
            {
                (_host as IMessageWindow).RemoveMessageProcessor(_processor);
            }
            // After this, IsActive and every ImeContext.IsValid report false.
            _isDisposed = true;
        }

        #endregion

        #endregion

        #region Ime's Events

        /// <summary>
        /// Occured when the ime device is activated.
        /// </summary>
        public event EventHandler Activated;
        /// <summary>
        /// Called when the ime device is activated.
        /// <param name="e">Event arguments.</param>
        /// </summary>
        private void OnActivated(EventArgs e)
        {
            if (Activated != null)
                Activated(this, e);
        }
        /// <summary>
        /// Occured when the ime device is deactivated.
        /// </summary>
        public event EventHandler Deactivated;
        /// <summary>
        /// Called when the ime device is deactivated.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnDeactivated(EventArgs e)
        {
            if (Deactivated != null)
                Deactivated(this, e);
        }

        #endregion

        #region ImeMessageProcessor

        /// <summary>
        /// Forwards the messages of the host to the IME device.
        /// </summary>
        private class ImeMessageProcessor : IMessageProcessor
        {
            private Ime _device;

            public ImeMessageProcessor(Ime device)
            {
                _device = device;
            }

            public bool PreProcess(ref Message m)
            {
                return _device.PreProcessMessage(ref m);
            }

            public void PostProcess(ref Message m)
            {
                _device.PostProcessMessage(ref m);
            }
        }

        #endregion

        #region ImeWindow

        #region ImeContext
        /// <summary>
        /// Represents the design independet part of the IMM context for IME.
        /// </summary>
        public sealed class ImeContext : IDisposable
        {
            #region ImeContext's Constructors

            /// <summary>
            /// Create a ImeContext.
            /// </summary>
            /// <param name="device">the IME device.</param>
            public ImeContext(Ime device)
            {
                _device = device;
                // Without a host window no context is obtained, which leaves the handle zero and
                // IsValid false.
                if (_device._host.Handle != IntPtr.Zero)
                    _imm32Context = NativeMethods.ImmGetContext(device._host.Handle);
            }

            /// <summary>
            /// Dispose ImeContext.
            /// <remarks>
            /// Called when the content need to be release but user forget call Dispose method.
            /// </remarks>
            /// </summary>
            ~ImeContext()
            {
                // Only the created-context cleanup runs from the finalizer. A context from
                // ImmGetContext is not released here.
                Dispose(false);
            }

            #endregion

            #region ImeContext's Properties

            /// <summary>
            /// Gets the ime.
            /// </summary>
            public Ime Ime
            {
                get
                {
                    return _device;
                }
            }
            /// <summary>
            /// Gets the imm32 context.
            /// </summary>
            public IntPtr Handle
            {
                // While a context created by this class is in use (or the window was disassociated
                // from its own), the handle to work on is the created one, not the one from
                // ImmGetContext. When disabled, this is zero, which makes Enable and IsValid
                // false.
                get { return _isNewImeContext ? _imm32HandleToRestore : _imm32Context; }
            }
            /// <summary>
            /// Gets whether the context is valid.
            /// </summary>
            public bool IsValid
            {
                get { return Enable && _device._host.Handle != IntPtr.Zero && !_device._isDisposed; }
            }

            #endregion

            #region ImeContext's Method

            #region IDisposeable

            /// <summary>
            /// Dispose the content.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool bDisposing)
            {
                // Serializes concurrent Dispose calls so the handles are released and destroyed
                // only once.
                lock (this)
                {
                    // The window's original context is re-associated before the created context is
                    // destroyed, so the window is never left pointing at a destroyed context. This
                    // branch runs on the finalizer path too.
                    if (_isNewImeContext)
                    {
                        IntPtr hwnd = IntPtr.Zero;
                        // For a Control host the handle is read only if it already exists and the
                        // control is alive, because reading Control.Handle would otherwise create
                        // a new window handle.
                        Control ctrl = _device._host as Control;
                        if (ctrl != null)
                        {
                            if (ctrl.IsHandleCreated && !ctrl.IsDisposed)
                            {
                                hwnd = ctrl.Handle;
                            }
                        }
                        else
                        {
                            // Other hosts may throw when asked for their handle during teardown.
                            // In that case the re-association is skipped, but the created context
                            // is still destroyed.
                            try
                            {
                                hwnd = _device._host.Handle;
                            }
                            catch
                            {
                                hwnd = IntPtr.Zero;
                            }
                        }
                        if (hwnd != IntPtr.Zero)
                        {
                            if (_imm32HandleToRestore != IntPtr.Zero)
                            {
                                NativeMethods.ImmReleaseContext(hwnd, _imm32HandleToRestore);
                            }
                            NativeMethods.ImmAssociateContext(hwnd, _imm32Context);
                        }

                        if (_imm32HandleToRestore != IntPtr.Zero)
                        {
                            NativeMethods.ImmDestroyContext(_imm32HandleToRestore);
                            _imm32HandleToRestore = IntPtr.Zero;
                        }
                        _isNewImeContext = false;
                    }
                    else if (bDisposing && _imm32Context != IntPtr.Zero)
                    {
                        NativeMethods.ImmReleaseContext(_device._host.Handle, _imm32Context);
                        _imm32Context = IntPtr.Zero;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Enable or Disable the IME.
            /// </summary>
            public bool Enable
            {
                get { return (_isEnable && Handle != IntPtr.Zero); }
                set
                {
                    // Nothing happens without a host window or when the state does not change.
                    if (_device._host.Handle == IntPtr.Zero || Enable == value)
                        return;
                    _isEnable = value;
                    if (value)
                    {
                        if (_imm32HandleToRestore == IntPtr.Zero)
                        {
                            _imm32HandleToRestore = NativeMethods.ImmCreateContext();
                            _isNewImeContext = true;
                        }
                        NativeMethods.ImmAssociateContext(_device._host.Handle, _imm32HandleToRestore);
                    }
                    else
                    {
                        // Disabling releases the current context. A context this class created is
                        // destroyed. Otherwise the flag is set so that Dispose re-associates the
                        // original _imm32Context. Associating a zero context then turns the IME
                        // off for the window.
                        NativeMethods.ImmReleaseContext(_device._host.Handle, Handle);
                        if (_isNewImeContext)
                        {
                            NativeMethods.ImmDestroyContext(_imm32HandleToRestore);
                            _imm32HandleToRestore = IntPtr.Zero;
                        }
                        else
                        {
                            _isNewImeContext = true;
                        }
                        NativeMethods.ImmAssociateContext(_device._host.Handle, IntPtr.Zero);
                    }

                }
            }

            #endregion

            #region ImeContext's Field

            private Ime _device;
            private IntPtr _imm32HandleToRestore;
            private IntPtr _imm32Context;
            private bool _isNewImeContext;
            private bool _isEnable = true;

            #endregion
        }

        #endregion

        #region ImeWindow

        /// <summary>
        /// Represents the design independent part of an IME window.
        /// </summary>
        public abstract partial class ImeWindow
        {
            /// <summary>
            /// Create an ImeWindow.
            /// </summary>
            /// <param name="device">The device which ImeWindow belongs to.</param>
            public ImeWindow(Ime device)
            {
                this._device = device;
            }

        }

        #endregion

        #region ImeStatusWindow

        /// <summary>
        /// Represents the design independent part of IME status window.
        /// </summary>
        public sealed class ImeStatusWindow : ImeWindow
        {
            #region ImeStatusWindow's Constructors

            /// <summary>
            /// Create a ImeStatusWindow.
            /// </summary>
            /// <param name="device">The device the ImeStatusWindow belongs to.</param>
            public ImeStatusWindow(Ime device)
                : base(device)
            {
                // Only one status window per device is allowed. Use Ime.StatusWindow to reach the
                // existing one.
                if (device._statusWindow != null)
                    throw new Exception("Only one ime status window is supported by given ime device.");
                device._statusWindow = this;
            }

            #endregion

            #region ImeStatusWindow's Property

            /// <summary>
            /// Whether the window is visible.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        // This reports only that a valid IME context exists, not whether the
                        // status window is actually shown.
                        if (context.IsValid)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // The request goes to the host's default IME window as a
                            // WM_IME_CONTROL open or close command.
                            NativeMethods.SendMessage(
                                NativeMethods.ImmGetDefaultIMEWnd(Ime._host.Handle),
                                WM_IME_CONTROL,
                                value ? IMC_OPENSTATUSWINDOW : IMC_CLOSESTATUSWINDOW,
                                0);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the position of the window's client area.
            /// </summary>
            public override System.Drawing.Point Position
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            NativePoint point = default(NativePoint);
                            NativeMethods.ImmGetStatusWindowPos(context.Handle, ref point);
                            return new Point(point.x, point.y);
                        }
                    }
                    return Point.Empty;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            NativePoint point = new NativePoint(value.X, value.Y);
                            NativeMethods.ImmSetStatusWindowPos(context.Handle, ref point);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the status of ime.
            /// </summary>
            public ImeStatus Status
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            return NativeMethods.ImmGetOpenStatus(context.Handle) ? ImeStatus.On : ImeStatus.Off;
                        }
                    }
                    return ImeStatus.Off;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            NativeMethods.ImmSetOpenStatus(context.Handle, value == ImeStatus.On);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the conversion mode of IME.
            /// </summary>
            public ImeConversionMode ConversionMode
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            int ime_conversion_mode = 0;
                            int ime_sentence_mode = 0;
                            NativeMethods.ImmGetConversionStatus(context.Handle, ref ime_conversion_mode, ref ime_sentence_mode);
                            return (ImeConversionMode) ime_conversion_mode;
                        }
                    }
                    return ImeConversionMode.Alphanumeric;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // The current status is read first so that the sentence mode is
                            // preserved when only the conversion mode is replaced.
                            int ime_conversion_mode = 0;
                            int ime_sentence_mode = 0;
                            NativeMethods.ImmGetConversionStatus(context.Handle, ref ime_conversion_mode, ref ime_sentence_mode);
                            ime_conversion_mode = (int) value;
                            NativeMethods.ImmSetConversionStatus(context.Handle, ime_conversion_mode, ime_sentence_mode);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the sentence mode of IME.
            /// </summary>
            public ImeSentenceMode SentenceMode
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            int ime_conversion_mode = 0;
                            int ime_sentence_mode = 0;
                            NativeMethods.ImmGetConversionStatus(context.Handle, ref ime_conversion_mode, ref ime_sentence_mode);
                            return (ImeSentenceMode) ime_sentence_mode;
                        }
                    }
                    return ImeSentenceMode.None;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // While the sentence mode is written, the non-public static
                            // Control.IgnoreWmImeNotify is set to true, so Windows Forms does not
                            // react to the notification the change raises. If the property does
                            // not exist, the write still happens without it, and the finally block
                            // always clears the flag again.
                            System.Reflection.PropertyInfo ignoreWmImeNotifyProperty = typeof(Control).GetProperty("IgnoreWmImeNotify",
                                System.Reflection.BindingFlags.NonPublic |
                                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
                            try
                            {
                                if (ignoreWmImeNotifyProperty != null)
                                    ignoreWmImeNotifyProperty.SetValue(null, true, null);

                                // The current status is read first so that the conversion mode is
                                // written back unchanged, because ImmSetConversionStatus always
                                // sets both values.
                                int ime_conversion_mode = 0;
                                int ime_sentence_mode = 0;
                                NativeMethods.ImmGetConversionStatus(context.Handle, ref ime_conversion_mode, ref ime_sentence_mode);
                                ime_sentence_mode = (int) value;
                                NativeMethods.ImmSetConversionStatus(context.Handle, ime_conversion_mode, ime_sentence_mode);
                                return;
                            }
                            finally
                            {
                                if (ignoreWmImeNotifyProperty != null)
                                    ignoreWmImeNotifyProperty.SetValue(null, false, null);
                            }
                        }
                    }
                }
            }

            #endregion

            #region ImeStatusWindow's Method

            internal override void DispatchMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case WM_IME_NOTIFY:
                        switch ((int)m.WParam)
                        {
                            case IMN_CLOSESTATUSWINDOW:
                                OnClosing(EventArgs.Empty);
                                break;
                            case IMN_OPENSTATUSWINDOW:
                                OnOpening(EventArgs.Empty);
                                break;
                            case IMN_SETCONVERSIONMODE:
                                OnConversionModeChanged(EventArgs.Empty);
                                break;
                            case IMN_SETSENTENCEMODE:
                                OnSentenceModeChanged(EventArgs.Empty);
                                break;
                            case IMN_SETOPENSTATUS:
                                OnStatusChanged(EventArgs.Empty);
                                break;
                        }
                        break;
                }
            }

            #region ImeStatusWindow's Events

            /// <summary>
            /// Occured when the IME status window open.
            /// </summary>
            public event EventHandler Opening;
            /// <summary>
            /// Called when the IME status window open.
            /// </summary>
            /// <param name="e">Event argument.</param>
            private void OnOpening(EventArgs e)
            {
                if (Opening != null)
                    Opening(this, e);
            }
            /// <summary>
            /// Occured when the IME status window close.
            /// </summary>
            public event EventHandler Closing;
            /// <summary>
            /// Called when the IME status window close.
            /// </summary>
            /// <param name="e">Event argument.</param>
            private void OnClosing(EventArgs e)
            {
                if (Closing != null)
                    Closing(this, e);
            }
            /// <summary>
            /// Occured when the IME conversion mode changed.
            /// </summary>
            public event EventHandler ConversionModeChanged;
            /// <summary>
            /// Called when the IME conversion mode changed.
            /// </summary>
            /// <param name="e">Event argument.</param>
            private void OnConversionModeChanged(EventArgs e)
            {
                if (ConversionModeChanged != null)
                    ConversionModeChanged(this, e);
            }
            /// <summary>
            /// Occured when the IME sentence mode changed.
            /// </summary>
            public event EventHandler SentenceModeChanged;
            /// <summary>
            /// Called when the IME sentence mode changed.
            /// </summary>
            /// <param name="e">Event argument.</param>
            private void OnSentenceModeChanged(EventArgs e)
            {
                if (SentenceModeChanged != null)
                    SentenceModeChanged(this, e);
            }
            /// <summary>
            /// Occured when the status of the IME  changed.
            /// </summary>
            public event EventHandler StatusChanged;
            /// <summary>
            /// Called when the IME status changed.
            /// </summary>
            /// <param name="e">Event argument.</param>
            internal void OnStatusChanged(EventArgs e)
            {
                if (StatusChanged != null)
                    StatusChanged(this, e);
            }

            #endregion
            #endregion
        }

        #endregion

        #region ImeCompositionWindow

        /// <summary>
        /// Represents the design independent part of IME composition window.
        /// </summary>
        public sealed class ImeCompositionWindow : ImeWindow
        {
            #region ImeCompositionWindow's Constructors

            /// <summary>
            /// Create a ImeCompositionWIndow.
            /// </summary>
            /// <param name="device">The device the ImeCompositionWindow belongs to.</param>
            public ImeCompositionWindow(Ime device)
                : base(device)
            {
                // Only one composition window per device is allowed. Use Ime.CompositionWindow to
                // reach the existing one.
                if (device._compositionWindow != null)
                    throw new Exception("Only one ime composition window is supported by given ime device.");
                device._compositionWindow = this;
            }

            #endregion

            #region ImeCompositionWindow's Properties

            /// <summary>
            /// Whether the window is visible.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // A nonzero byte count for the composition string means a composition
                            // is in progress.
                            return NativeMethods.ImmGetCompositionString(context.Handle,
                                GCS_COMPSTR, null, 0) != 0;
                        }
                    }
                    return false;
                }
                set
                {
                    // Only hiding has an effect, and it cancels the current composition. Setting
                    // true does nothing.
                    if (!value)
                    {
                        using (ImeContext context = new ImeContext(Ime))
                        {
                            if (context.IsValid)
                            {
                                NativeMethods.ImmNotifyIME(context.Handle, NI_COMPOSITIONSTR,
                                    CPS_CANCEL, 0);
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the position of the window's client area.
            /// </summary>
            public override System.Drawing.Point Position
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            COMPOSITIONFORM composition = default(COMPOSITIONFORM);
                            composition.dwStyle = CFS_POINT;
                            NativeMethods.ImmGetCompositionWindow(context.Handle, ref composition);
                            return new Point(composition.ptCurrentPos.x, composition.ptCurrentPos.y);
                        }
                        return Point.Empty;
                    }
                }
                set
                {
                    throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
                }
            }
            /// <summary>
            /// Gets the work area of the composition window. The window could not be moved out of this area.
            /// </summary>
            public Rectangle WorkArea
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            COMPOSITIONFORM composition = default(COMPOSITIONFORM);
                            composition.dwStyle = CFS_RECT;
                            NativeMethods.ImmGetCompositionWindow(context.Handle, ref composition);
                            return new Rectangle(composition.rcArea.left, composition.rcArea.top, composition.rcArea.Width, composition.rcArea.Height);
                        }
                        return Rectangle.Empty;
                    }
                }
                set
                {
                    throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
                }
            }
            /// <summary>
            /// Whether the window is float.
            /// </summary>
            public bool IsFloating
            {
                get
                {
                    // When both position and work area read back empty, the composition window is
                    // treated as floating.
                    return (Position == Point.Empty && WorkArea == Rectangle.Empty);
                }
            }
            /// <summary>
            /// Whether the window is single line.
            /// </summary>
            public bool IsSingleLine
            {
                get
                {
                    // No work-area rectangle means the composition window is treated as
                    // single-line.
                    return WorkArea.IsEmpty;
                }
            }
            /// <summary>
            /// Gets the position of the cursor in the composition string.
            /// <returns>cursor position. 
            /// <para>
            /// the reading string is "A",the cursor position is "1",
            /// </para>
            /// <para>
            /// the readnig string is "AB",the cursor position is "2"
            /// </para>
            /// and so on.
            /// </returns>
            /// </summary>
            public int CursorPosition
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            return NativeMethods.ImmGetCompositionString(context.Handle, GCS_CURSORPOS, null, 0);
                        }
                    }
                    // -1 means no valid context. Otherwise the value is the cursor offset within
                    // the composition string.
                    return -1;
                }
            }
            /// <summary>
            /// Gets the delta start. It contains one more value than the delta length. Therefore be careful to allocate enough memory when one uses this value.
            /// </summary>
            public int DeltaStart
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            return NativeMethods.ImmGetCompositionString(context.Handle, GCS_DELTASTART, null, 0);
                        }
                    }
                    return -1;
                }
            }
            /// <summary>
            /// Gets or sets the composition string.
            /// </summary>
            public string String
            {
                get
                {
                    return GetString(GCS_COMPSTR);
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            if (value == null)
                                value = string.Empty;
                            // The length is given in bytes of UTF-16 text, so "abc" is passed as
                            // 6. SCS_SETSTR sets composition and reading together, and the part
                            // not supplied is passed as null with length 0.
                            NativeMethods.ImmSetCompositionString(context.Handle, SCS_SETSTR, value, value.Length * 2, null, 0);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the reading string.
            /// </summary>
            public string ReadingString
            {
                get
                {
                    return GetString(GCS_COMPREADSTR);
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            if (value == null)
                                value = string.Empty;
                            // Only the reading part is supplied here, as UTF-16 with a byte length
                            // of Length * 2. The composition part is null with length 0.
                            NativeMethods.ImmSetCompositionString(context.Handle, SCS_SETSTR, null, 0, value, value.Length * 2);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets the result string.
            /// </summary>
            public string ResultString
            {
                get
                {
                    return GetString(GCS_RESULTSTR);
                }
            }
            /// <summary>
            /// Gets the result reading string.
            /// </summary>
            public string ResultReadingString
            {
                get
                {
                    return GetString(GCS_RESULTREADSTR);
                }
            }
            /// <summary>
            /// Gets the composition attribute.
            /// </summary>
            public ImeCompositionAttribute[] Attributes
            {
                get
                {
                    return GetAttributes(GCS_COMPATTR);
                }
            }
            /// <summary>
            /// Gets the reading attribute.
            /// </summary>
            public ImeCompositionAttribute[] ReadingAttributes
            {
                get
                {
                    return GetAttributes(GCS_COMPREADATTR);
                }
            }
            /// <summary>
            /// Gets the composition clause.
            /// </summary>
            public ImeCompositionClause[] Clauses
            {
                get
                {
                    return GetClauses(GCS_COMPCLAUSE);
                }
            }
            /// <summary>
            /// Gets the composition reading clause.
            /// </summary>
            public ImeCompositionClause[] ReadingClauses
            {
                get
                {
                    return GetClauses(GCS_COMPREADCLAUSE);
                }
            }
            /// <summary>
            /// Gets the result clause .
            /// </summary>
            public ImeCompositionClause[] ResultClauses
            {
                get
                {
                    return GetClauses(GCS_RESULTCLAUSE);
                }
            }
            /// <summary>
            /// Gets the result reading clause.
            /// </summary>
            public ImeCompositionClause[] ResultReadingClauses
            {
                get
                {
                    return GetClauses(GCS_RESULTREADCLAUSE);
                }
            }

            #endregion

            #region ImeCompositionWindow's Methods

            /// <summary>
            /// Move the composition window back to the default work area at the default position.
            /// </summary>
            public void Float()
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        // A zeroed COMPOSITIONFORM has style CFS_DEFAULT, which returns the window
                        // to the IME's default placement.
                        COMPOSITIONFORM compositionform = default(COMPOSITIONFORM);
                        NativeMethods.ImmSetCompositionWindow(context.Handle, ref compositionform);
                    }
                }
            }
            /// <summary>
            /// Get the string of the ime composition window.
            /// </summary>
            /// <param name="flag">The flag to get the string.</param>
            /// <returns>The string of the ime composition window.</returns>
            private string GetString(int flag)
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        // The measuring call returns a byte count. A buffer with one char per byte
                        // plus one is more than the UTF-16 text needs, and TrimEnd drops the
                        // unused tail. For example, 3 characters report 6 bytes, which gives a
                        // buffer of 7 chars.
                        int required_capacity = NativeMethods.ImmGetCompositionString(context.Handle, flag, null, 0);
                        if (required_capacity == 0)
                            return string.Empty;
                        string buffer = new string('\0', required_capacity + 1);
                        NativeMethods.ImmGetCompositionString(context.Handle, flag, buffer, required_capacity);
                        return buffer.TrimEnd('\0');
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// Gets an array of the ime composition attributes.
            /// </summary>
            /// <param name="flag">The flag to get the array.</param>
            /// <returns>The array of the ime composition attributes.</returns>
            private ImeCompositionAttribute[] GetAttributes(int flag)
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        // There is one attribute byte per character of the string, so the byte
                        // count from the measuring call is also the number of attributes.
                        int ByteSize = Marshal.SizeOf(typeof(byte));
                        int required_capacity = NativeMethods.ImmGetCompositionString(context.Handle, flag, IntPtr.Zero, 0);
                        if (required_capacity == 0)
                            return new ImeCompositionAttribute[0];
                        IntPtr composition_attributes = Marshal.AllocHGlobal(ByteSize * required_capacity);
                        NativeMethods.ImmGetCompositionString(context.Handle, flag, composition_attributes, required_capacity);
                        ImeCompositionAttribute[] return_attributes = new ImeCompositionAttribute[required_capacity];
                        for (int i = 0; i < required_capacity; i++)
                            return_attributes[i] = (ImeCompositionAttribute) Marshal.ReadByte(composition_attributes, ByteSize * i);
                        Marshal.FreeHGlobal(composition_attributes);
                        return return_attributes;
                    }
                }
                return new ImeCompositionAttribute[0];
            }
            /// <summary>
            /// Get an array of ime composition clause.
            /// </summary>
            /// <param name="flag">The flag to get the clause.</param>
            /// <returns>The array of the ime composition clauses.</returns>
            private ImeCompositionClause[] GetClauses(int flag)
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        int offsetSize = Marshal.SizeOf(typeof(int));
                        int required_capacity = NativeMethods.ImmGetCompositionString(context.Handle, flag, IntPtr.Zero, 0);
                        if (required_capacity == 0)
                            return new ImeCompositionClause[0];
                        IntPtr clauses = Marshal.AllocHGlobal(required_capacity);
                        NativeMethods.ImmGetCompositionString(context.Handle, flag, clauses, required_capacity);
                        // The clause data is an array of DWORD character offsets that starts at 0
                        // and ends at the string length. N+1 offsets describe N clauses. For
                        // example, 12 bytes give offsets {0,2,5}, which yield clauses (0,2) and
                        // (2,3).
                        int clauses_count = required_capacity / offsetSize;
                        ImeCompositionClause[] return_clauses = new ImeCompositionClause[clauses_count - 1];
                        int start = Marshal.ReadInt32(clauses);
                        for (int i = 1; i < clauses_count; i++)
                        {
                            int end = Marshal.ReadInt32(clauses, offsetSize * i);
                            return_clauses[i - 1] = new ImeCompositionClause(start, end - start);
                            start = end;
                        }
                        Marshal.FreeHGlobal(clauses);
                        return return_clauses;
                    }
                }
                return new ImeCompositionClause[0];
            }

            /// <summary>
            /// Cancels the composition.
            /// </summary>
            public void Cancel()
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        NativeMethods.ImmNotifyIME(context.Handle, NI_COMPOSITIONSTR, CPS_CANCEL, 0);
                    }
                }
            }
            /// <summary>
            /// Completes the composition.
            /// </summary>
            public void Complete()
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        NativeMethods.ImmNotifyIME(context.Handle, NI_COMPOSITIONSTR, CPS_COMPLETE, 0);
                    }
                }
            }
            /// <summary>
            /// Convert the composition string.
            /// </summary>
            public void Convert()
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        NativeMethods.ImmNotifyIME(context.Handle, NI_COMPOSITIONSTR, CPS_CONVERT, 0);
                    }
                }
            }
            /// <summary>
            /// Revert the composition string.
            /// </summary>
            public void Revert()
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        NativeMethods.ImmNotifyIME(context.Handle, NI_COMPOSITIONSTR, CPS_REVERT, 0);
                    }
                }
            }
            /// <summary>
            /// Gets or set the logical font of ime composition.
            /// </summary>
            public FontBuilder LogicalFont
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        LOGFONT font = default(LOGFONT);
                        if (context.IsValid && NativeMethods.ImmGetCompositionFont(context.Handle, ref font))
                        {
                            return FontBuilder.FromLogFont(font);
                        }
                    }
                    return null;
                }
                set
                {
                    // A null font is ignored. The getter returns null when no valid context exists
                    // or the font cannot be read.
                    if (value == null)
                        return;
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            LOGFONT font = FontBuilder.ToLogFont(value);
                            NativeMethods.ImmSetCompositionFont(context.Handle, ref font);
                        }
                    }
                }
            }
            /// <summary>
            /// Check whether you can start a reconversion for a given string.
            /// </summary>
            public bool CanReconvert()
            {
                // The IGP_SETCOMPSTR capabilities of the current thread's keyboard layout. A
                // result of zero is treated as "may reconvert", so only a nonzero capability set
                // that lacks SCS_CAP_SETRECONVERTSTRING refuses.
                int ime_conversion_sentence_modes = NativeMethods.ImmGetProperty(new IntPtr(NativeMethods.GetKeyboardLayout(0)), IGP_SETCOMPSTR);
                if (ime_conversion_sentence_modes != 0)
                {
                    // Check whether reconversion is supported.
                    if ((ime_conversion_sentence_modes & SCS_CAP_SETRECONVERTSTRING) == 0)
                        return false;
                }
                return true;
            }
            /// <summary>
            /// Start an IME reconversion operation.
            /// </summary>
            /// <param name="convertString">The associated text to restart a conversion.</param>
            public bool Reconvert(string convertString)
            {
                if (!CanReconvert())
                    return false;
                // not reconvert whiteSpace.
                if (convertString == null || convertString.Length == 0 ||
                    convertString == "\r\n" || convertString == "\t")
                    return false;
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        // The RECONVERTSTRING header is followed directly by the UTF-16 text. The
                        // whole text is the composition string, so the composition and target
                        // offsets, which count from dwStrOffset, are 0. For example, 3 chars make
                        // dwSize the header size plus 6.
                        RECONVERTSTRING reconvertString = new RECONVERTSTRING();
                        int chars = convertString.Length;
                        int headerSize = Marshal.SizeOf<RECONVERTSTRING>(reconvertString);
                        reconvertString.dwSize = headerSize + chars * 2;
                        reconvertString.dwVersion = 0;
                        reconvertString.dwStrLen = reconvertString.dwCompStrLen = chars;
                        reconvertString.dwTargetStrLen = 0;
                        reconvertString.dwStrOffset = headerSize;
                        reconvertString.dwCompStrOffset = reconvertString.dwTargetStrOffset = 0;
                        IntPtr reconvertStringPointer = Marshal.AllocHGlobal(reconvertString.dwSize);
                        Marshal.StructureToPtr(reconvertString, reconvertStringPointer, true);
                        char[] unicodes = convertString.ToCharArray();
                        for (int i = 0; i < unicodes.Length; i++)
                        {
                            char unicode = unicodes[i];
                            // Characters are written one by one right after the header. headerSize
                            // is reused as the write cursor and grows by 2 bytes per char.
                            Marshal.WriteInt16(reconvertStringPointer, headerSize, unicode);
                            headerSize += 2;
                        }
                        // The query lets the IME inspect and adjust the block in place. The same
                        // buffer is then passed for the actual reconversion, whose result is
                        // returned.
                        NativeMethods.ImmSetCompositionString(context.Handle, SCS_QUERYRECONVERTSTRING, reconvertStringPointer, reconvertString.dwSize, IntPtr.Zero, 0);
                        bool result = NativeMethods.ImmSetCompositionString(context.Handle, SCS_RECONVERTSTRING, reconvertStringPointer, reconvertString.dwSize, IntPtr.Zero, 0);
                        Marshal.FreeHGlobal(reconvertStringPointer);
                        return result;
                    }
                }
                return false;
            }

            internal override void DispatchMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case WM_IME_STARTCOMPOSITION:
                        // Opened comes before StartComposition, and EndComposition before Closed,
                        // so the two pairs nest.
                        OnOpened(EventArgs.Empty);
                        OnStartComposition(EventArgs.Empty);
                        break;
                    case WM_IME_COMPOSITIONFULL:
                        OnCompositionFull(EventArgs.Empty);
                        break;
                    case WM_IME_ENDCOMPOSITION:
                        OnEndComposition(EventArgs.Empty);
                        OnClosed(EventArgs.Empty);
                        break;
                    case WM_IME_COMPOSITION:
                        // wParam carries the last changed character and lParam the GCS flags that
                        // say which parts of the composition changed.
                        OnCompositionChanged(new ImeCompositionChangedEventArgs((char)(int)m.WParam, (ImeCompositionDetails)(int)m.LParam));
                        break;
                }
            }

            /// <summary>
            /// Position the composition window to specific position.
            /// </summary>
            /// <param name="position">The specific place to position the composition window.</param>
            public void PositionWindow(Point position)
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        COMPOSITIONFORM composition = default(COMPOSITIONFORM);
                        composition.ptCurrentPos = new NativePoint(position.X, position.Y);
                        composition.dwStyle = CFS_POINT;
                        NativeMethods.ImmSetCompositionWindow(context.Handle, ref composition);
                    }
                }
            }
            /// <summary>
            /// Position the composition window to a specific place, and restrict the free space of the window can be moved to.
            /// </summary>
            /// <param name="position">The specific place to position the composition window.</param>
            /// <param name="workArea">The free space of the composition window</param>
            public void PositionWindow(Point position, Rectangle workArea)
            {
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        COMPOSITIONFORM composition = default(COMPOSITIONFORM);
                        composition.ptCurrentPos = new NativePoint(position.X, position.Y);
                        // CFS_RECT places the window at position and keeps it within workArea.
                        composition.dwStyle = CFS_RECT;
                        composition.rcArea = new NativeRect(workArea);
                        NativeMethods.ImmSetCompositionWindow(context.Handle, ref composition);
                    }
                }
            }

            #region ImeCompositionWindow's Events
            /// <summary>
            /// Occured when the composition window open.
            /// </summary>
            public event EventHandler Opened;
            /// <summary>
            ///  Called when the composition window open
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnOpened(EventArgs e)
            {
                if (Opened != null)
                    Opened(this, e);
            }
            /// <summary>
            /// Occured when the composition window close.
            /// </summary>
            public event EventHandler Closed;
            /// <summary>
            /// Called when the composition window close.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnClosed(EventArgs e)
            {
                if (Closed != null)
                    Closed(this, e);
            }
            /// <summary>
            /// Occured when the composition started.
            /// </summary>
            public event EventHandler StartComposition;
            /// <summary>
            /// Called when the composition started.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnStartComposition(EventArgs e)
            {
                if (StartComposition != null)
                    StartComposition(this, e);
            }
            /// <summary>
            /// Occured when the composition ended.
            /// </summary>
            public event EventHandler EndComposition;
            /// <summary>
            /// Called when the composition ended.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnEndComposition(EventArgs e)
            {
                if (EndComposition != null)
                    EndComposition(this, e);
            }
            /// <summary>
            /// Occured when the composition window become full. 
            /// </summary>
            public event EventHandler CompositionFull;
            /// <summary>
            /// Called when the composition window become full. 
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnCompositionFull(EventArgs e)
            {
                if (CompositionFull != null)
                    CompositionFull(this, e);
            }
            /// <summary>
            /// Occured when the concomposition window changed. 
            /// </summary>
            public event ImeCompositionChangedEventHandler CompositionChanged;
            /// <summary>
            /// Called when the concomposition window changed. 
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnCompositionChanged(ImeCompositionChangedEventArgs e)
            {
                if (CompositionChanged != null)
                    CompositionChanged(this, e);
            }
            #endregion

            #endregion
        }
        #endregion

        #region ImeCandidateWindow

        #region ImeCandidateWindowCollection

        /// <summary>
        /// Represents the design independent conbinition view of the IME candidate windows.
        /// </summary>
        public sealed class ImeCandidateWindowCollection
        {
            #region ImeCandidateWindowCollection's Constructor

            private Ime _device;

            /// <summary>
            /// Create a ImeCandidateWindowCollection.
            /// </summary>
            /// <param name="device">The device the ImeCandidateWindowCollection belongs to.</param>
            public ImeCandidateWindowCollection(Ime device)
            {
                // Only one collection per device is allowed. Use Ime.CandidateWindows to reach the
                // existing one.
                if (device._candidateWindowCollection != null)
                    throw new Exception("The ImeCandidateWindowCollection of given device have been created.");
                _device = device;
                _device._candidateWindowCollection = this;
            }

            #endregion

            #region ImeCandidateWindowCollection's Properties

            /// <summary>
            /// Gets a ImeCandidateWindow at the index..
            /// </summary>
            /// <param name="index">The index of the ImeCandidateWindow.</param>
            public ImeCandidateWindow this[int index]
            {
                get
                {
                    if (index >= 0 && index < _device._candidateWindows.Length && _device._candidateWindows[index] != null)
                        return _device._candidateWindows[index];
                    // A window not created yet is created and registered on first access. The
                    // constructor indexes the fixed array, so an index outside 0 to
                    // MAX_CANDIDATE_WINDOWS-1 throws there.
                    return new ImeCandidateWindow(_device, index);
                }
            }

            #endregion

            #region ImeCandidateWindowCollection's Method

            internal void ProcessMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case WM_IME_NOTIFY:
                        if ((int)m.WParam == IMN_OPENCANDIDATE
                            || (int)m.WParam == IMN_CLOSECANDIDATE
                            || (int)m.WParam == IMN_CHANGECANDIDATE)
                        {
                            List<int> cwIndices = new List<int>();
                            // Bit i of lParam marks candidate window i, and only the first
                            // MAX_CANDIDATE_WINDOWS bits are examined. For example, lParam 0x5
                            // yields indices 0 and 2.
                            for (int i = 0; i < _device._candidateWindows.Length; i++)
                                if (((int)m.LParam & (1 << i)) != 0)
                                    cwIndices.Add(i);
                            if ((int)m.WParam == IMN_OPENCANDIDATE)
                            {
                                OnOpening(new ImeCandidateWindowsEventArgs(cwIndices.ToArray()));
                            }
                            else if ((int)m.WParam == IMN_CLOSECANDIDATE)
                            {
                                OnClosing(new ImeCandidateWindowsEventArgs(cwIndices.ToArray()));
                            }
                            else
                            {
                                OnContentChanging(new ImeCandidateWindowsEventArgs(cwIndices.ToArray()));
                            }
                        }
                        break;
                }
            }

            #region ImeCandidateWindowCollection's Event
            /// <summary>
            /// Occured when the CandidateWindows open.
            /// </summary>
            public event ImeCandidateWindowsEventHandler CandidateWindowsOpening;
            /// <summary>
            /// Called when the CandidateWindows open.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnOpening(ImeCandidateWindowsEventArgs e)
            {
                if (CandidateWindowsOpening != null)
                    CandidateWindowsOpening(this, e);
            }
            /// <summary>
            /// Occured when the CandidateWindows close.
            /// </summary>
            public event ImeCandidateWindowsEventHandler CandidateWindowsClosing;
            /// <summary>
            /// Called when the CandidateWindows close.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnClosing(ImeCandidateWindowsEventArgs e)
            {
                if (CandidateWindowsClosing != null)
                    CandidateWindowsClosing(this, e);
            }
            /// <summary>
            /// Occured when the CandidateWindows' contain changed.
            /// </summary>
            public event ImeCandidateWindowsEventHandler CandidateWindowsContentChanging;
            /// <summary>
            /// Called when the CandidateWindows' contain changed.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnContentChanging(ImeCandidateWindowsEventArgs e)
            {
                if (CandidateWindowsContentChanging != null)
                    CandidateWindowsContentChanging(this, e);
            }
            #endregion
            #endregion
        }
        #endregion

        /// <summary>
        /// Represents the design independent part of one of the candidate windows of IME.
        /// </summary>
        public sealed class ImeCandidateWindow : ImeWindow
        {
            #region ImeCandidateWindow's Constructor

            private int _index;
            /// <summary>
            /// Create a ImeCandidate.
            /// </summary>
            /// <param name="device">The device the ImeCandidateWindow belongs to.</param>
            /// <param name="index">The index of the candidate window.</param>
            public ImeCandidateWindow(Ime device, int index)
                : base(device)
            {
                // Registering in the device array makes this the single instance for its index. A
                // second construction for the same index throws.
                _index = index;
                if (device._candidateWindows[index] != null)
                    throw new Exception("This ime candidate window has been created.");
                device._candidateWindows[index] = this;
            }

            #endregion

            #region ImeCandidateWindow's Properties

            /// <summary>
            /// Gets the index of the candidate window. 
            /// <para>
            /// An IME uses one or more candidate windows to display a list of candidate characters or strings. 
            /// This value allows you to specify which candidate window to interact with.
            /// <remarks>
            /// Some IMEs uses multiple candidate windows to support word phrase prediction and other features.
            /// </remarks>
            /// </para>
            /// </summary>
            public int Index { get { return _index; } }
            /// <summary>
            /// Gets or sets the position of the window's client area.
            /// </summary>
            public override Point Position
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            CANDIDATEFORM candidate = default(CANDIDATEFORM);
                            candidate.dwIndex = _index;
                            candidate.dwStyle = CFS_CANDIDATEPOS;
                            NativeMethods.ImmGetCandidateWindow(context.Handle, _index, ref candidate);
                            return new Point(candidate.ptCurrentPos.x, candidate.ptCurrentPos.y);
                        }
                        return Point.Empty;
                    }
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            CANDIDATEFORM candidate = default(CANDIDATEFORM);
                            candidate.dwIndex = _index;
                            candidate.dwStyle = CFS_CANDIDATEPOS;
                            candidate.ptCurrentPos = new NativePoint(value.X, value.Y);
                            NativeMethods.ImmSetCandidateWindow(context.Handle, ref candidate);
                        }
                    }
                }
            }
            /// <summary>
            /// Whether the window is visible.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // Room is reserved for one DWORD per possible window, but only the
                            // first DWORD, the list count, is read.
                            IntPtr value = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Ime._candidateWindows.Length);
                            NativeMethods.ImmGetCandidateListCount(context.Handle, value);
                            // ImmGetCandidateListCount stores the number of candidate lists in the
                            // first DWORD. A window is visible when its index is below that count.
                            // For example, a count of 2 makes windows 0 and 1 visible.
                            int candidateWindowFlags = _index < Marshal.ReadInt32(value) ? 1 : 0;
                            Marshal.FreeHGlobal(value);
                            return candidateWindowFlags != 0;
                        }
                        return false;
                    }
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            NativeMethods.ImmNotifyIME(context.Handle, value ? NI_OPENCANDIDATE : NI_CLOSECANDIDATE, _index, 0);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets a new ImeCandidateList.
            /// </summary>
            public ImeCandidateList Candidates
            {
                get
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            IntPtr candidateFlags = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Ime._candidateWindows.Length);
                            // The return value is the byte size needed for all candidate lists
                            // together, which is enough room to fetch the single list for this
                            // index.
                            int requierd_capacity = NativeMethods.ImmGetCandidateListCount(context.Handle, candidateFlags);
                            int candidateItemCount = _index < Marshal.ReadInt32(candidateFlags) ? 1 : 0;
                            Marshal.FreeHGlobal(candidateFlags);
                            if (candidateItemCount == 0)
                                return ImeCandidateList.Empty;
                            IntPtr candidateInfo = Marshal.AllocHGlobal(requierd_capacity);
                            NativeMethods.ImmGetCandidateList(context.Handle, _index, candidateInfo, requierd_capacity);
                            //skip dword size
                            int offset = 0;
                            offset += Marshal.SizeOf(typeof(int));
                            ImeCandidateListStyle style = (ImeCandidateListStyle) Marshal.ReadInt32(candidateInfo, offset);
                            offset += Marshal.SizeOf(typeof(int));
                            int count = Marshal.ReadInt32(candidateInfo, offset);
                            offset += Marshal.SizeOf(typeof(int));
                            offset += Marshal.SizeOf(typeof(int));
                            offset += Marshal.SizeOf(typeof(int));
                            offset += Marshal.SizeOf(typeof(int));
                            string[] strs = new string[count];
                            for (int i = 0; i < count; i++)
                            {
                                // Each table entry is a byte offset from the start of the list to
                                // a null-terminated string, read here as ANSI.
                                IntPtr ptr = IntPtr.Add(candidateInfo, Marshal.ReadInt32(candidateInfo, offset));
                                offset += Marshal.SizeOf(typeof(int));
                                strs[i] = Marshal.PtrToStringAnsi(ptr);
                            }
                            Marshal.FreeHGlobal(candidateInfo);
                            return new ImeCandidateList(style, strs);
                        }
                    }
                    return ImeCandidateList.Empty;
                }
            }
            /// <summary>
            /// Gets or sets the position in the Candidates with the given index at the head of the candidate window.
            /// </summary>
            public int PageStart
            {
                get
                {
                    int unused0, unused1, selection;
                    GetInternalPaging(out unused0, out unused1, out selection);
                    return unused0;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // The IME is asked to change the page start of this window's list. The
                            // getter reads back what the IME reports.
                            NativeMethods.ImmNotifyIME(context.Handle, NI_SETCANDIDATE_PAGESTART, _index, value);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets count of candidates dispalyed on one page.
            /// </summary>
            public int PageSize
            {
                get
                {
                    int unused0, unused1, selection;
                    GetInternalPaging(out unused0, out unused1, out selection);
                    return unused1;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            NativeMethods.ImmNotifyIME(context.Handle, NI_SETCANDIDATE_PAGESIZE, _index, value);
                        }
                    }
                }
            }
            /// <summary>
            /// Gets or sets the index of the selected candidate.
            /// </summary>
            /// <returns>the index of the candidate, -1 if no candidate selected.</returns>
            public int SelectedCandidateIndex
            {
                get
                {
                    int unused0, unused1, selection;
                    GetInternalPaging(out unused0, out unused1, out selection);
                    return selection;
                }
                set
                {
                    using (ImeContext context = new ImeContext(Ime))
                    {
                        if (context.IsValid)
                        {
                            // The IME is asked to select the candidate at this index in this
                            // window's list.
                            NativeMethods.ImmNotifyIME(context.Handle, NI_SELECTCANDIDATESTR, _index, value);
                        }
                    }
                }
            }

            #endregion       

            #region ImeCandidateWindow's Method

            /// <summary>
            /// The defaults (no selection, page start -1, page size 0) are returned unchanged when
            /// there is no valid context or this window has no list.
            /// </summary>
            private void GetInternalPaging(out int pageStart, out int pageSize, out int currentSelection)
            {
                currentSelection = -1;
                pageStart = -1;
                pageSize = 0;
                using (ImeContext context = new ImeContext(Ime))
                {
                    if (context.IsValid)
                    {
                        IntPtr candidateFlags = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Ime._candidateWindows.Length);
                        int required_capacity = NativeMethods.ImmGetCandidateListCount(context.Handle, candidateFlags);
                        int candidateItemCount = _index < Marshal.ReadInt32(candidateFlags) ? 1 : 0;
                        Marshal.FreeHGlobal(candidateFlags);
                        if (candidateItemCount == 0)
                            return;
                        IntPtr candidateInfo = Marshal.AllocHGlobal(required_capacity);
                        NativeMethods.ImmGetCandidateList(context.Handle, _index, candidateInfo, required_capacity);
                        //skip dword size
                        int offset = 0;

                        offset += Marshal.SizeOf(typeof(int));
                        offset += Marshal.SizeOf(typeof(int));
                        offset += Marshal.SizeOf(typeof(int));

                        currentSelection = Marshal.ReadInt32(candidateInfo, offset);
                        offset += Marshal.SizeOf(typeof(int));
                        pageStart = Marshal.ReadInt32(candidateInfo, offset);
                        offset += Marshal.SizeOf(typeof(int));
                        pageSize = Marshal.ReadInt32(candidateInfo, offset);
                        offset += Marshal.SizeOf(typeof(int));
                        //Free alloc resource.
                        Marshal.FreeHGlobal(candidateInfo);
                    }
                }
            }

            internal override void DispatchMessage(ref Message m)
            {
                if (m.Msg == WM_IME_NOTIFY)
                {
                    if ((int)m.WParam == IMN_OPENCANDIDATE)
                    {
                        // React only when this window's bit is set in the lParam mask.
                        if (((int)m.LParam & (1 << _index)) != 0)
                            OnOpening(EventArgs.Empty);
                    }
                    else if ((int)m.WParam == IMN_CLOSECANDIDATE)
                    {
                        if (((int)m.LParam & (1 << _index)) != 0)
                            OnClosing(EventArgs.Empty);
                    }
                    else if ((int)m.WParam == IMN_CHANGECANDIDATE)
                    {
                        if (((int)m.LParam & (1 << _index)) != 0)
                            OnContentChanging(EventArgs.Empty);
                    }
                }
            }

            #region ImeCandidateWindow's Event

            /// <summary>
            /// Occured when the candidate window opens.
            /// </summary>
            public event EventHandler Opening;
            /// <summary>
            /// Called when the candidate window opens.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnOpening(EventArgs e)
            {
                if (Opening != null)
                    Opening(this, e);
            }
            /// <summary>
            /// Occured when the candidate window closes.
            /// </summary>
            public event EventHandler Closing;
            /// <summary>
            /// Called when the candidate window closes.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnClosing(EventArgs e)
            {
                if (Closing != null)
                    Closing(this, e);
            }
            /// <summary>
            /// Occured when the candidiate window's contains changed.
            /// </summary>
            public event EventHandler ContentChanging;
            /// <summary>
            /// Called when the candiate window's contains changed.
            /// </summary>
            /// <param name="e">Event arguments.</param>
            private void OnContentChanging(EventArgs e)
            {
                if (ContentChanging != null)
                    ContentChanging(this, e);
            }

            #endregion

            #endregion
        }
        #endregion

        #endregion

    }
}
