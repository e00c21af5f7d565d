/*
 * Pairs a value with display text for one combo box entry.
 */
namespace IxreZo.Desktop.Models;

public class ComboBoxItemData(int value, string content)
{
    public int Value { get; set; } = value;

    public string Content { get; set; } = content;
}
