/*
 * Closes an owner's visible drop-down when the form that holds the owner's host control moves,
 * resizes or is deactivated. A change of parent moves the three form subscriptions to the new
 * form, and Dispose removes both the parent and the form subscriptions.
 */
using System;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// Closes the drop-down of a <see cref="IDropDownOwner"/> when the form holding the owner moves, resizes
    /// or loses activation to anything but one of the owner's drop-downs.
    /// </summary>
    internal class DropDownHelper : IDisposable
    {
        private readonly IDropDownOwner _owner;
        private Form _form;

        public DropDownHelper(IDropDownOwner owner)
        {
            _owner = owner;
            _owner.HostControl.ParentChanged += OnParentChanged;
            // The host may already sit on a form at construction, so that form is hooked at once.
            OnParentChanged(null, EventArgs.Empty);
        }

        private void OnParentChanged(object sender, EventArgs e)
        {
            Form form = _owner.HostControl.FindForm();
            // Skipping an unchanged form avoids subscribing twice and closing twice.
            if (form == _form)
                return;
            Hook(false);
            _form = form;
            Hook(true);
        }

        private void Hook(bool on)
        {
            if (_form == null)
                return;
            if (on)
            {
                _form.Move += OnFormChanged;
                _form.Resize += OnFormChanged;
                _form.Deactivate += OnFormChanged;
            }
            else
            {
                _form.Move -= OnFormChanged;
                _form.Resize -= OnFormChanged;
                _form.Deactivate -= OnFormChanged;
            }
        }

        private void OnFormChanged(object sender, EventArgs e)
        {
            IDropDownForm dd = _owner.DropDownForm;
            // An active DropDownFormBase (of any owner) means activation went to a drop-down, so
            // it is left open.
            if (dd == null || !dd.Visible || Form.ActiveForm is DropDownFormBase)
                return;
            _owner.CloseForm();
        }

        public void Dispose()
        {
            _owner.HostControl.ParentChanged -= OnParentChanged;
            Hook(false);
            _form = null;
        }
    }
}
