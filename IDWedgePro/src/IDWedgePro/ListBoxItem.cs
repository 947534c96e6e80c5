/*
 * Pairs a display text with a separate value; a ListBox shows ToString, so only Text appears while
 * Value rides along.
 */
namespace IDWedgePro
{
    public class ListBoxItem
    {
        public string Text {get; set;}
        public string Value {get; set;}
        public ListBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }
        public override string ToString()
        {
            return Text;
        }
    }
}
