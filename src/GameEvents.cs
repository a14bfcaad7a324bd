/*
 * Serializable UnityEvent subclasses taking nothing, a bool or an int.
 */
using UnityEngine.Events;

[System.Serializable]
public class EventVoid : UnityEvent
{
}

[System.Serializable]
public class EventBool : UnityEvent<bool>
{
}

[System.Serializable]
public class EventInteger : UnityEvent<int>
{
}
