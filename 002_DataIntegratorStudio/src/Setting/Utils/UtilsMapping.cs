/*
 * Shows XML content as a WinForms tree, either from raw XML text or from a TreeNodeData structure
 * already parsed. The structure is turned back into an XML string, which is returned to the caller
 * and stored on the TreeView's Tag. The view is then cleared, refilled, and its root is expanded
 * and selected. Clearing also resets Tag to an empty string, so Tag always matches what the tree
 * shows. A DrawNode handler paints selected nodes itself.
 */
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting.Utils
{
    class UtilsMapping
    {

        public static void AddXmlStringToTreeView(string xmlString, TreeView tv)
        {
            // Null or empty text clears the tree instead of being parsed.
            if (string.IsNullOrEmpty(xmlString))
            {
                ClearTree(tv);
            }
            else
            {
                AddXmlTreeNodeDataToTreeView(DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(xmlString), tv);
            }
        }

        public static void AddXmlTreeNodeDataToTreeView(TreeNodeData rootData, TreeView tv)
        {
            string stringContent = string.Empty;
            AddXmlTreeNodeDataToTreeView(rootData, tv, ref stringContent);
        }

        /// <summary>
        /// The ref parameter gives the caller the regenerated XML string; the two-argument overload
        /// discards it.
        /// </summary>
        public static void AddXmlTreeNodeDataToTreeView(TreeNodeData rootData, TreeView tv, ref string stringContent)
        {
            XmlToTreeNodeConverter tc = new XmlToTreeNodeConverter();
            stringContent = tc.CreateXmlStringFromTreeNodeData(rootData);

            Console.WriteLine(stringContent);

            // The view is cleared first so nodes from an earlier load do not remain beside the new
            // ones.
            ClearTree(tv);
            StudioUtils.AddNodeToTreeView(rootData, tv.Nodes);

            tv.Tag = stringContent;
            tv.BeginUpdate();
            // try/finally makes sure EndUpdate runs even if Expand throws, so the control does not
            // stay frozen without repainting.
            try
            {
                if (tv.Nodes.Count > 0)
                {
                    tv.Nodes[0].Expand();
                }
            }
            finally
            {
                tv.EndUpdate();
            }

            // The root is selected only when no node is selected, so an existing selection is left
            // alone.
            if (tv.Nodes.Count > 0 && tv.SelectedNode == null)
            {
                tv.SelectedNode = tv.Nodes[0];
            }
        }

        private static void ClearTree(TreeView tv)
        {
            tv.Nodes.Clear();
            tv.Tag = string.Empty;
        }

        /// <summary>
        /// Called only while the TreeView's DrawMode is an owner-draw mode. Selected nodes get the
        /// system highlight colour with white text; other nodes use default drawing.
        /// </summary>
        public static void tvXMLJsonFileFrom_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.State.HasFlag(TreeNodeStates.Selected))
            {
                TreeView treeView = sender as TreeView;
                e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, treeView.Font, e.Bounds, Color.White);
            }
            else
                e.DrawDefault = true;
        }
    }
}
