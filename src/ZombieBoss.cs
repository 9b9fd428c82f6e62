/*
 * Declares ZombieBoss as a StupidEnemy subtype adding nothing of its own.
 */
using UnityEngine;

public class ZombieBoss : StupidEnemy
{
   
}
