/*
 * A PictureBox that works as a checkbox. The Checked setter swaps the image and raises
 * CheckedChanged only when the value really changes. OnClick flips Checked before calling
 * base.OnClick, so Click handlers already see the new value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Components
{
    /// <summary>
    /// 画像で表示するチェックボックス。Checked に応じて checkbox_checked / checkbox_unchecked を表示する。
    /// ChangeValueOnClick が true のときはクリックで Checked が反転し、その後で Click イベントが起きる。
    /// </summary>
    public class PictureCheckBox : PictureBox
    {
        private bool _checked;

        public PictureCheckBox()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
            Cursor = Cursors.Hand;
            UpdateImage();
        }

        public PictureCheckBox(IContainer container) : this()
        {
            container?.Add(this);
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Assigning the current value again raises no event and keeps the image.
                if (_checked == value) return;
                _checked = value;
                UpdateImage();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [DefaultValue(true)]
        public bool ChangeValueOnClick { get; set; } = true;

        public event EventHandler CheckedChanged;

        protected override void OnClick(EventArgs e)
        {
            // When ChangeValueOnClick is false, the click only passes on to Click handlers.
            if (ChangeValueOnClick && Enabled)
            {
                Checked = !Checked;
            }
            base.OnClick(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Reloads the image; which image is shown depends only on _checked, not on Enabled.
            UpdateImage();
        }

        private void UpdateImage()
        {
            Image = _checked ? Resources.checkbox_checked : Resources.checkbox_unchecked;
        }
    }
}
