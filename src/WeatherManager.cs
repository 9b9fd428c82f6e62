/*
 * Rolls weather at the start of each wave from the map generator's random source, and switches
 * groups of scene objects on or off to show it. At most one weather group, or the snow group, is
 * active at a time, because each activation first stops everything. weatherActive carries the roll
 * state across waves, while HasWeather and snowing track what is showing.
 */
using System;
using UnityEngine;

public class WeatherManager : MonoBehaviour
{
    [Serializable]
    public class WeatherObject
    {
        public GameObject[] WeatherGOs;

        /// <summary>
        /// Toggles every GameObject in the group.
        /// </summary>
        public void setWeather(bool active)
        {
            foreach(GameObject weather in WeatherGOs)
            {
                weather.SetActive(active);
            }
        }
    }

    RAGameManager gameManager;

    bool weatherActive;

    [SerializeField]
    WeatherObject[] weatherObjects;

    [SerializeField]
    float chanceForWeather;

    [SerializeField]
    float chanceForWeatherStop;

    [SerializeField][Header("Snow")]
    HolidayObject christmas;

    [SerializeField]
    WeatherObject snowObjects;

    [SerializeField]
    float chanceForSnow;

    bool snowing;

    [HideInInspector]
    public bool HasWeather;

    TileMapGenerator mapGen;

    void Start()
    {
        gameManager = RAGameManager.FindInstance();

        gameManager.WaveStarted += checkWeather;
    }

    void OnDestroy()
    {
        gameManager.WaveStarted -= checkWeather;
    }


    void checkWeather(int wave)
    {
        mapGen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TileMapGenerator>();

        if (mapGen.Settings.CanHaveWeatherEffects)
        {
            // Snow counts as replaceable: while it falls, the start roll still runs and can swap
            // it for a random weather group, and the stop roll never applies to it.
            if (!weatherActive || snowing)
            {
                // The comparison is inclusive, so a chance of 0.3 triggers on draws up to 0.3.
                if(MapGeneration.MapGeneratorRandomInstance.Next(0f, 1f) <= chanceForWeather)
                {
                    activateRandomWeather();
                    weatherActive = true;
                }
            }
            else
            {
                if (MapGeneration.MapGeneratorRandomInstance.Next(0f, 1f) <= chanceForWeatherStop)
                {
                    stopAllWeather();
                    weatherActive = false;
                }
            }

            if(christmas.HoldiaySpecialValid() && !weatherActive)
            {
                // A separate generator seeded from the map generator's current seed, so this draw
                // does not take a value from the shared generator.
                RandomNumberGeneration.Random random = new RandomNumberGeneration.Random(MapGeneration.MapGeneratorRandomInstance.CurrentSeed);

                // The snow roll uses the same chance as other weather.
                if(random.Next(0f, 1f) <= chanceForWeather)
                {
                    activateSnow();
                    weatherActive = true;
                }
            }
        }
        else
        {
            // Maps without weather effects clear any weather left from an earlier wave.
            stopAllWeather();
            weatherActive = false;
        }

    }


    void activateSnow()
    {
        stopAllWeather();

        snowObjects.setWeather(true);

        HasWeather = true;

        snowing = true;
    }

    void activateRandomWeather()
    {
        stopAllWeather();

        weatherObjects[MapGeneration.MapGeneratorRandomInstance.Next(0, weatherObjects.Length)].setWeather(true);

        HasWeather = true;
    }

    void stopAllWeather()
    {

        foreach (WeatherObject weatherObject in weatherObjects)
        {
            weatherObject.setWeather(false);
        }

        snowObjects.setWeather(false);

        HasWeather = false;

        // weatherActive is left for the caller to reset.
        snowing = false;
    }


}
