/*
 * Builds value/text pairs for every member of an enum type, labelled by ColumnValueText.EnumLabel,
 * beside a mode enum for the mapping form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Utils;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMapping : Form
    {
        /// <summary>
        /// Numbering starts at 1, so Incremental is 2 and IncrementalFilter is 3.
        /// </summary>
        public enum TableFromVisibleMode { Filter = 1, Incremental, IncrementalFilter }
    }

    public sealed class ColumnEnumChoice
    {
        public object Value { get; set; }
        public string Text { get; set; }

        public static List<ColumnEnumChoice> For(Type type) =>
            Enum.GetValues(type).Cast<object>()
                .Select(v => new ColumnEnumChoice { Value = v, Text = ColumnValueText.EnumLabel(v) })
                .ToList();
    }
}
