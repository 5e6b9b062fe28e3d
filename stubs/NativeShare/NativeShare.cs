// Stand-in for the NativeShare plug-in (the phone's share sheet): Share prints the text that
// would be shared.
public class NativeShare
{
    string text;

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share() => System.Console.WriteLine("Share: " + text);
}
