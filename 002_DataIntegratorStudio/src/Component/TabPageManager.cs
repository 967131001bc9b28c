/*
 * Keeps every page the TabControl held at construction, with a visibility flag, in two parallel
 * lists. Whenever a flag changes it rebuilds the control's TabPages from those lists in their
 * original order, so a hidden page comes back at its design-time position. Both public methods
 * update the flags and then call Refresh, which keeps the previous selection when that page is
 * still shown.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataIntegratorStudio.Component
{
    /// <summary>
    /// TabControl のタブページを、デザイン時の並び順（インデックス）で表示・非表示にする。
    /// 非表示にしたページも保持するので、後から元の位置に戻せる。
    /// </summary>
    public class TabPageManager
    {
        private readonly TabControl tabControl;
        private readonly List<TabPage> allPages = new List<TabPage>();
        private readonly List<bool> visibles = new List<bool>();

        public TabPageManager(TabControl tabControl)
        {
            this.tabControl = tabControl;
            // Only pages present now are tracked; a page added to the control later is dropped by
            // the next Refresh, because Refresh clears TabPages.
            foreach (TabPage page in tabControl.TabPages)
            {
                allPages.Add(page);
                visibles.Add(true);
            }
        }

        /// <summary>
        /// 指定インデックスのページだけを表示し、選択する。
        /// </summary>
        public void ShowSingleTabPage(int index)
        {
            // An out-of-range index, such as -1, hides every page, and the selection step below is
            // then skipped.
            for (int i = 0; i < allPages.Count; i++)
            {
                visibles[i] = i == index;
            }
            Refresh();
            if (index >= 0 && index < allPages.Count)
            {
                tabControl.SelectedTab = allPages[index];
            }
        }

        /// <summary>
        /// 指定インデックスのページの表示・非表示を切り替える。他のページはそのまま。
        /// </summary>
        public void ChangeTabPageVisible(int index, bool visible)
        {
            if (index < 0 || index >= allPages.Count || visibles[index] == visible) return;
            visibles[index] = visible;
            Refresh();
        }

        private void Refresh()
        {
            TabPage selected = tabControl.SelectedTab;
            tabControl.SuspendLayout();
            tabControl.TabPages.Clear();
            for (int i = 0; i < allPages.Count; i++)
            {
                if (visibles[i]) tabControl.TabPages.Add(allPages[i]);
            }
            if (selected != null && tabControl.TabPages.Contains(selected))
            {
                tabControl.SelectedTab = selected;
            }
            tabControl.ResumeLayout();
        }
    }
}
