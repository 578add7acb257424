/*
 * Gives spikes their own PeriodicHazard type, which the boss holds in its spike array.
 */
using UnityEngine;

public class ActiveSpikes : PeriodicHazard
{		
}
