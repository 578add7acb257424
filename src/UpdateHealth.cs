/*
 * Serializable event that carries (health, maxHealth) to listeners of a Player's health changes.
 */
using UnityEngine.Events;

[System.Serializable]
public class UpdateHealth : UnityEvent<int, int> {}
