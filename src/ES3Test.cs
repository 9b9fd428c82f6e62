/*
 * On Awake, shows the stored "int" and "time" values, then saves new random ones (0 to 9999, and a
 * negative number), so each run displays the previous run's values.
 */
using PS.SaveX;

using UnityEngine;
using UnityEngine.UI;

public class ES3Test : MonoBehaviour
{
    [SerializeField]
    private Text text = default;

    private void Awake()
    {
        int i = SaveFactory.SaveFile.GetInt("int");
        long l = SaveFactory.SaveFile.GetLong("time");
        text.text = i.ToString() + " " + l.ToString();

        SaveFactory.SaveFile.SetInt("int", UnityEngine.Random.Range(0, 10000));
        SaveFactory.SaveFile.SetLong("time", UnityEngine.Random.Range(-999999, -1));

        SaveFactory.SaveFile.Save();
    }
}
