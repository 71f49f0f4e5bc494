/*
 * Declares Start, Update, OnDestroy, an OnPoted event handler and playAni, all with empty bodies,
 * so the component does nothing.
 */
using UnityEngine;
using GameMain;
using QualeZo;

public class EnvironmentController : MonoBehaviour
{
    void Start()
    {

    }

    private void OnDestroy()
    {
    }

    private void OnPoted(object nEventID, object param)
    {

    }

    private void playAni(GameObject go)
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
