/*
 * A Text whose content can be set through the Set method.
 */
using UnityEngine.UI;

public class TextExtender : Text
{
    public void Set(string value)
    {
        text = value;
    }
}
