// Stand-in for the HtmlRemoval snippet (HtmlRemoval.StripTagsCharArray): drops every <...> tag from a string.
using System.Text;

public static class HtmlRemoval
{
    public static string StripTagsCharArray(string source)
    {
        StringBuilder text = new StringBuilder(source.Length);
        bool inside = false;
        foreach (char c in source)
        {
            if (c == '<') inside = true;
            else if (c == '>') inside = false;
            else if (!inside) text.Append(c);
        }
        return text.ToString();
    }
}
