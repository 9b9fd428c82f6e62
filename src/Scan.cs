/*
 * Runs a scan when enabled: plays a sound and grows the object to scanRadius while fading its
 * sprite, then shrinks the light to zero. When the light is gone, it destroys the parent and
 * scatters a random amount of loot within scanRadius, sometimes with an extra crate. Each piece of
 * loot then flashes in highlightColor.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Random = UnityEngine.Random;

public class Scan : MonoBehaviour
{

    [SerializeField]
    //Percent of how often an additional Crate appears (float within 0 to 1)
    private float chanceForCrate = 0.05f;

    [SerializeField]
    private DropableItemsList dropableItemList;

    [SerializeField]
    //number of collectable items that will be spawned for teh scan 
    private float maxCurrencyItems = 20;

    [SerializeField]
    private float minCurrencyItems = 5;

    [SerializeField]
    private Color highlightColor;

    /// <summary>
    /// Length of one color pass; the flash goes to the highlight color and back, so it takes twice
    /// this.
    /// </summary>
    [SerializeField]
    private float hightlightDuration;


    [SerializeField]
    private float scanDuration;
    [SerializeField]
    private float scanRadius;
    [SerializeField]
    private VariableSound scanSound;

    /// <summary>
    /// The light is shrunk to radius 0 over half a second after the scale tween.
    /// </summary>
    [SerializeField]
    private UnityEngine.Experimental.Rendering.Universal.Light2D scanLight;

    void OnEnable()
    {
        startScanning();
    }

    public float ChanceForCrate { get => chanceForCrate; set => chanceForCrate = value; }

    /// <summary>
    /// Asks the LootCrateSpawner for a crate around the scan position; the result can be null,
    /// which the caller checks.
    /// </summary>
    private LootableCrate createAdditionalCrate()
    {
        var lootableCrate = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LootCrateSpawner>().SpawnRandomCrateAroundPosition(transform.position, scanRadius);
        return lootableCrate;
    }

    private void startScanning()
    {
        //Spawn SFX
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(scanSound, transform.position);

        // The light fade and the loot spawn are chained in completion callbacks, so loot appears
        // after scanDuration plus 0.5 s.
        transform.DOScale(scanRadius, scanDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            DOTween.To(() =>
            {
                return scanLight.pointLightOuterRadius;
            }, x => scanLight.pointLightOuterRadius = x, 0f, 0.5f).OnComplete(() =>
            {
                // Destroy takes effect at the end of the frame, so the loot spawning below still
                // runs and uses this transform's position.
                Destroy(transform.parent.gameObject);
                createNewHighlightItems();
            });
        });
        GetComponent<SpriteRenderer>().DOFade(0, scanDuration).SetEase(Ease.OutCirc);
    }

    private void createNewHighlightItems()
    {
        List<GameObject> createdCurrencys = new List<GameObject>();
        // The count is a float and the loop runs while i is below it, so 7.3 spawns 8 items and a
        // minimum of 5 gives at least 5.
        var randomItemCount = Random.Range(minCurrencyItems, maxCurrencyItems);
        for (int i = 0; i < randomItemCount; i += 1)
        {
            var spawnedObject = Instantiate(dropableItemList.RandomItem());

            // Throws each item to a random point within scanRadius of the scan center.
            SpawnPrefabsInRadius.ExplodeObjectToRandomPosition(
                spawnedObject,
                transform.position,
                scanRadius);

            createdCurrencys.Add(spawnedObject);
        }

        // The default of 0.05 gives an extra crate in about one scan out of twenty.
        if (Random.value < chanceForCrate)
        {
            var lootableCrate = createAdditionalCrate();
            if (lootableCrate != null)
                createdCurrencys.Add(lootableCrate.gameObject);
        }

        foreach (GameObject item in createdCurrencys)
        {
            makeTransparent(item);
        }

        // highlightLoot sets alpha back to 1 on every sprite before starting the color tween.
        foreach (GameObject item in createdCurrencys)
        {
            highlightLoot(item);
        }
    }

    private void makeTransparent(GameObject item)
    {
        var sprites = item.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprite in sprites)
        {
            var col = sprite.color;
            col.a = 0;
            sprite.color = col;
        }
    }

    private void highlightLoot(GameObject loot)
    {
        var sprites = loot.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprite in sprites)
        {
            var col = sprite.color;
            col.a = 1;
            sprite.color = col;
            // Two Yoyo loops go to highlightColor and then back to the sprite's color.
            sprite.DOBlendableColor(highlightColor, hightlightDuration).SetLoops(2, LoopType.Yoyo);
        }
    }
}
