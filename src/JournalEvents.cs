/*
 * Event types without data, plus int-carrying ones for journal entries.
 */
using UnityEngine.Events;

public class ResolutionChanged : UnityEvent { }
public class MessageOver : UnityEvent { };

public class JournalEntryUnlocked : UnityEvent<int> { };
public class JournalEntryLocked : UnityEvent<int> { };
