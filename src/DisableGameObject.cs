/*
 * Disable starts a coroutine that deactivates this GameObject after _disableDelay seconds; each
 * call starts its own wait.
 */
using System.Collections;
using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
    [SerializeField] private float _disableDelay;

    public void Disable()
    {
        StartCoroutine(WaitAndDisable());
    }

    private IEnumerator WaitAndDisable()
    {
        yield return new WaitForSeconds(_disableDelay);

        gameObject.SetActive(false);
    }
}
