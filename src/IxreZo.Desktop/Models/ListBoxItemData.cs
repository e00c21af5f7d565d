/*
 * Holds a value, display text and an optional description for one list box entry.
 */
namespace IxreZo.Desktop.Models;

public class ListBoxItemData(int value, string content, string description = "")
{
    public int Value { get; set; } = value;

    public string Content { get; set; } = content;

    public string Description { get; set; } = description;
}
