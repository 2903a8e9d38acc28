/*
 * Slides each child RectTransform in world X with DOTween to shut a curtain, runs a stored
 * callback once it is shut, then slides the panels back. Start fills the panel list and the
 * half-width, so it must run before CloseOpenCurtain.
 */
using DG.Tweening;
using DRARITEC.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityDI.Attributes;
using UnityDI.SceneObjectBinding;
using UnityEngine;

public class CurtainController : SceneObject
{
    private float _halfWidth;
    private List<RectTransform> _curtain;
    private Action _callback;

    [Dependency]
    public UIController UiController { get; private set; }

    [SerializeField] private float _timeClose = 1f;
    [SerializeField] private float _timeOpen = 1f;

    private void Start()
    {
        _curtain = transform.GetComponentsInChildren<RectTransform>().ToList();
        // GetComponentsInChildren includes this object's own RectTransform, so it is removed to
        // leave only the panels.
        _curtain.Remove(GetComponent<RectTransform>());

        _halfWidth = UiController.GetComponent<RectTransform>().rect.width / 2;
    }

    public void CloseOpenCurtain(Action callback)
    {
        _callback = callback;
        bool first = true;

        _curtain.ForEach(c =>
        {
            float targetX = c.lossyScale.x * c.localScale.x * _halfWidth;

            c.DOMoveX(targetX, _timeClose).OnComplete(() =>
            {
                // The first panel to finish is skipped; each later completion starts the opening.
                if (first)
                {
                    first = false;
                    return;
                }
                StartCoroutine(OpenCurtain());
            });
        });
    }

    private IEnumerator OpenCurtain()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
        }

        yield return new WaitForSeconds(.1f);

        _curtain.ForEach(c =>
        {
            // For example, a panel at X 400 with lossy scale 1 and half-width 400 gets a target of
            // 0.
            float targetX = c.position.x - c.lossyScale.x * _halfWidth;

            Debug.Log(targetX);

            c.DOMoveX(targetX, _timeOpen);
        });
    }
}
