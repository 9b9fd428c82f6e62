// Easy Save 3 stand-in: the ES3 class with its setting enums (working replacement).
public static partial class ES3
{
    public enum Location
    {
        File,
        PlayerPrefs,
        InternalMS,
        Resources,
        Cache
    }

    public enum Format
    {
        JSON
    }
}
