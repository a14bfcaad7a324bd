/*
 * Base for scenes; AndroidBackKey does nothing unless overridden.
 */
using UnityEngine;
using NaBase;

public class SceneBase : MonoBehaviour {
    public virtual void AndroidBackKey()
    {

    }
}
