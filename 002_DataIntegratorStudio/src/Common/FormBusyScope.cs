using System.Windows.Forms;

namespace DataIntegratorStudio.Common
{
    /// <summary>
    /// Restores exactly the state captured at construction, so nested scopes must be disposed in
    /// reverse order.
    /// </summary>
    internal sealed class FormBusyScope : System.IDisposable
    {
        private readonly Form form;
        private readonly bool wasEnabled;
        private readonly bool wasWaiting;
        private readonly Cursor previousCursor;

        /// <summary>
        /// Starts an explicit wait state and restores the parent form on dispose.
        /// </summary>
        internal FormBusyScope(Form form)
        {
            this.form = form;
            wasEnabled = form.Enabled;
            wasWaiting = form.UseWaitCursor;
            previousCursor = Cursor.Current;
            form.UseWaitCursor = true;
            form.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            // Paints the disabled state and wait cursor right away, before the caller's work runs
            // on this thread.
            form.Refresh();
        }

        /// <summary>
        /// Restores the form's previous enabled and wait cursor state.
        /// </summary>
        public void Dispose()
        {
            // The form may close during the work; in that case only the cursor is restored.
            if (!form.IsDisposed)
            {
                form.UseWaitCursor = wasWaiting;
                form.Enabled = wasEnabled;
            }
            Cursor.Current = previousCursor;
        }
    }
}
