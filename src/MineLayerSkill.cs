/*
 * Mine explodes when any IEnemy enters its trigger, or after autoDetonation seconds once SetupMine
 * starts its timer. MineLayerSkill starts a loop on enable, waits Delay seconds between attempts,
 * and drops a mine only while a wave is running. It tosses the mine to a random point within 0.25
 * units of the character and starts the mine's timer.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Mine : Explodable
{
    [SerializeField] private float autoDetonation = 0;
    [SerializeField] protected float explosionRadius = 2;
    [SerializeField] private bool autoSetup;

    private void Start()
    {
        if (autoSetup)
        {
            SetupMine();
        }
    }

    public void SetupMine()
    {
        StartCoroutine(startAutoDetonation());
    }

    private IEnumerator startAutoDetonation()
    {
        yield return new WaitForSeconds(autoDetonation);
        // damage is inherited from Explodable, since Mine declares no such field.
        base.Explode(explosionRadius, damage, null, default);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var enemy = collision.GetComponent<IEnemy>();
        if (enemy != null)
        {
            Explode(explosionRadius, damage, null, default);
        }
    }
}

public class MineLayerSkill : MonoBehaviour
{
    [SerializeField] private Vector3 basePosition;
    [SerializeField] private GameObject minePrefab;
    private RAGameManager gameManager;

    /// <summary>
    /// Level 5 waits 20 seconds; Delay is read again on each loop, so a level-up takes effect at
    /// the next wait.
    /// </summary>
    public float Delay => 25 - myCharacter.Character.Stats.Level;
    private CharacterBehaviour myCharacter;

    private void OnEnable()
    {
        gameManager = RAGameManager.FindInstance();
        myCharacter = GetComponentInParent<CharacterBehaviour>();
        StartCoroutine(layMinesRoutine());
    }

    private IEnumerator layMinesRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Delay);
            if (gameManager.WaveInfo.IsWaveRunning)
            {
                var newMine = Instantiate(minePrefab, transform.position, Quaternion.identity);

                var pos = Random.insideUnitCircle * 0.25f + (Vector2)transform.position;
                newMine.transform.DOJump(pos, 0.5f, 1, 0.25f);
                newMine.GetComponent<Mine>()?.SetupMine();
            }
        }
    }
}
