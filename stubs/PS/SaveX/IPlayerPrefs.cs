// PS.SaveX stand-in: the key-value save file interface that the game's ES3SaveFile implements (working replacement).
namespace PS.SaveX
{
    public interface IPlayerPrefs
    {
        bool HasKey(string key);

        void DeleteKey(string key);

        void DeleteAll();

        void Save();

        void SetInt(string key, int val);

        void SetLong(string key, long val);

        void SetString(string key, string val);

        void SetFloat(string key, float val);

        int GetInt(string key, int defaultValue = 0);

        long GetLong(string key, long defaultValue = 0);

        string GetString(string key, string defaultValue = "");

        float GetFloat(string key, float defaultValue = 0);
    }
}
