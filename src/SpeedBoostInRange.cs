/*
 * Gives an enemy a movement speed buff of sprintMultiplier while its current target is within
 * sprintInRange, and removes the buff once the target leaves range.
 */
using TMPro;
using UnityEngine;

public class SpeedBoostInRange : MonoBehaviour
{
    private StupidEnemy myEnemy;
    [SerializeField] private float sprintInRange = 5f;
    [SerializeField] private float sprintMultiplier = 2f;
    private IBuffAccounting buffAccounting;
    private bool didSet = false;

    void Start()
    {
        myEnemy = GetComponent<StupidEnemy>();
        if (!(GetComponent<IBuffAccountingProvider>() is var buff) || buff == null)
        {
            return;
        }
        {
            buffAccounting = buff.BuffAccounting;
        }
    }
    
    void Update()
    {
        var target = myEnemy.currentTarget;
        // Equals(null) also catches a destroyed Unity object behind the target reference.
        if (buffAccounting == null || target == null || target.Equals(null))
            return;
        
        var inRange = Vector2.Distance(myEnemy.Position, target.Position) < sprintInRange;
        
        // didSet makes the buff change only when the range state changes, not on every frame.
        if (!didSet & inRange)
        {
            buffAccounting.AddBuff(this, (int) BuffStatType.MovementSpeed, sprintMultiplier);
            didSet = true;
        }
        else if(didSet && !inRange)
        {
            buffAccounting.RemoveBuff(this, (int) BuffStatType.MovementSpeed);
            didSet = false;
        }
    }
}
