using DataIntegratorCommon.Setting;

namespace DataIntegratorStudio.Component
{
    /// <summary>
    /// Option whose label and stored value are kept apart, so a list can show one text and save
    /// another.
    /// </summary>
    public class ComboItem : GardetraSettings
    {
        public string Text { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Initializes a new option for a combo box, with separate
        /// value and display text.
        /// </summary>
        public ComboItem(string value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>
        /// Returns the human-readable label shown in the control.
        /// </summary>
        public override string ToString()
        {
            // List controls without a DisplayMember show ToString, so this must stay the label and
            // not Value.
            return Text;
        }

        /// <summary>
        /// Returns the label that should be displayed to the user.
        /// </summary>
        public override string GetDisplayText()
        {
            return Text;
        }

        /// <summary>
        /// Returns the underlying value selected by the user.
        /// </summary>
        public override string GetValueText()
        {
            return Value;
        }
    }
}
