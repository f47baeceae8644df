/*
 * Shows a hint hand that repeatedly slides from a random ingredient to the cauldron once the
 * player has been idle for a while. Start registers the first instance in the static current and
 * begins a countdown. When the countdown reaches zero, ActivateDragAndDropHelpHend picks an
 * ingredient from GameController and starts the looping hand animation.
 * DeactivateDragAndDropHelpHend stops both coroutines, refills the timeout and hides the Image,
 * and other scripts follow it with StartDragAndDropHelpCountdown to restart the idle wait. The
 * countdown only starts while GameController is in its Default state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpHandController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Start; later instances leave it unchanged.
    /// </summary>
    public static HelpHandController current;
    /// <summary>
    /// Each running coroutine is kept so it can be stopped before a new one replaces it, which
    /// keeps at most one of each kind active.
    /// </summary>
    IEnumerator _dragAndDropHelpCountdownCoroutine;
    IEnumerator _dragAndDropHelpHendCoroutine;
    IEnumerator _pressItemHelpHendCoroutine;

    public float dragAndDropHelpTimeOut = 5f;
    public float hendMovingSpeed = 1f;
    public float hendAccuracy = 0.01f;
    public float delayOnStencil = 0.2f;

    /// <summary>
    /// Seconds left before the hand appears, counted down in whole seconds. Only
    /// DeactivateDragAndDropHelpHend refills it from dragAndDropHelpTimeOut, so starting the
    /// countdown again after it hit zero shows the hand immediately.
    /// </summary>
    float _currentDragAndDropHelpTimeOut = 5f;
    float _currentPressItemHelpTimeOut = 6f;

    void Start()
    {
        if (current == null)
        {
            current = this;
        }
        StartDragAndDropHelpCountdown();
    }

    public void StartDragAndDropHelpCountdown()
    {
        Debug.LogError("StartDragAndDropHelpCountdown");
        if (GameController.current._state == GameController.GameState.Default)
        {
            if (_dragAndDropHelpCountdownCoroutine != null)
            {
                StopCoroutine(_dragAndDropHelpCountdownCoroutine);
            }
            _dragAndDropHelpCountdownCoroutine = DragAndDropHelpCountdownCoroutine();
            StartCoroutine(_dragAndDropHelpCountdownCoroutine);
        }
    }

    IEnumerator DragAndDropHelpCountdownCoroutine()
    {
        while (_currentDragAndDropHelpTimeOut > 0)
        {
            yield return new WaitForSeconds(1);
            _currentDragAndDropHelpTimeOut -= 1;
        }
        ActivateDragAndDropHelpHend();
    }

    void ActivateDragAndDropHelpHend()
    {

        Debug.LogError("ActivateDragAndDropHelpHend");
        var randomCauldronItem = GameController.current.GetRandomIngredient();
        if (randomCauldronItem != null)
        {
            if (_dragAndDropHelpHendCoroutine != null)
            {
                StopCoroutine(_dragAndDropHelpHendCoroutine);
            }
            _dragAndDropHelpHendCoroutine = DragAndDropHelpHendCoroutine(randomCauldronItem.gameObject, GameController.current.cauldronTransform.position);
            StartCoroutine(_dragAndDropHelpHendCoroutine);
        }
    }

    IEnumerator DragAndDropHelpHendCoroutine(GameObject item, Vector3 stencilPosition)
    {
        transform.position = item.transform.position;
        GetComponent<UnityEngine.UI.Image>().enabled = true;
        // Distance is taken once, from the item's position when the animation starts.
        var distanceBetweenItemAndStencil = Vector2.Distance(transform.position, stencilPosition);

        while (true)
        {
            // Each pass restarts from the item's current position.
            transform.position = item.transform.position;
            while (Vector2.Distance(transform.position, stencilPosition) > hendAccuracy)
            {
                // The step scales with the initial distance, so every pass takes about
                // 1/hendMovingSpeed seconds whatever the distance. With distance 4 and speed 1,
                // each frame covers 4 × deltaTime, so a pass takes about one second.
                var step = hendMovingSpeed * distanceBetweenItemAndStencil * Time.deltaTime;
                transform.position = Vector2.MoveTowards(transform.position, stencilPosition, step);
                yield return new WaitForSeconds(Time.deltaTime);
            }
            yield return new WaitForSeconds(delayOnStencil);
        }
    }

    public void DeactivateDragAndDropHelpHend()
    {
        Debug.LogError("DeactivateDragAndDropHelpHend");
        if (_dragAndDropHelpCountdownCoroutine != null)
        {
            StopCoroutine(_dragAndDropHelpCountdownCoroutine);
        }
        _currentDragAndDropHelpTimeOut = dragAndDropHelpTimeOut;
        if (_dragAndDropHelpHendCoroutine != null)
        {
            StopCoroutine(_dragAndDropHelpHendCoroutine);
        }
        GetComponent<UnityEngine.UI.Image>().enabled = false;
    }


}
