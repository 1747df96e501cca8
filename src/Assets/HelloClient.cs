/*
 * Owns a HelloRequester for this component's lifetime, starting its background thread in Start and
 * stopping it in OnDestroy.
 */
using UnityEngine;

public class HelloClient : MonoBehaviour
{
    private HelloRequester _helloRequester;

    private void Start()
    {
        _helloRequester = new HelloRequester();
        _helloRequester.Start();
    }

    private void OnDestroy()
    {
        _helloRequester.Stop();
    }
}
