/*
 * Reacts to a character dropped into this object's slot by finding the character's base cloth and,
 * if the matching icon in the cloth panel is disabled, running a coroutine. The coroutine lets the
 * animator play until its "paused" flag is set again, then re-enables that icon and scrolls the
 * panel to it. The slot's accept and reject callbacks, wired in Start, drive the flow, and the
 * cloth name and running coroutine are kept in fields so a reject can cancel a pending unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using DRARITEC.UI;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(CharacterSlotDropDetector))]
public class CharacterItemProcessor : SceneObject {
    private CharacterSlotDropDetector _characterSlotDropDetector;

    public Animator Animator;

    private CharacterMovableObject _character;
    private ClothMovableObject _cloth;
    private ClothMovableObject _panelItem;
    private Coroutine _coroutine;
    private string _clothName;

    private GameplayInterface _gameplayInterface;

    private GameplayInterface GameplayInterface {
        get {
            // Looked up once with FindObjectOfType and cached; Unity's null check repeats the
            // search if the cached object was destroyed.
            if (!_gameplayInterface) _gameplayInterface = FindObjectOfType<GameplayInterface>();
            return _gameplayInterface;
        }
    }

    private bool IsAnimatorPaused {
        get { return Animator.GetBool("paused"); }
        set { Animator.SetBool("paused", value); }
    }

    private bool IsAnimatorStopped() {
        return IsAnimatorPaused;
    }

    // Start is called before the first frame update
    private void Start() {
        _characterSlotDropDetector = GetComponent<CharacterSlotDropDetector>();
        _characterSlotDropDetector.OnSlotAcceptCallback += OnAccept;
        _characterSlotDropDetector.OnSlotRejectedCallback += OnReject;
        // A cloth name recorded by an OnAccept call made before Start has its analysis started
        // here.
        if (!string.IsNullOrEmpty(_clothName)) _coroutine = StartCoroutine(StartAnalyseEnumerator(_clothName, _character));
    }

    private void OnReject(SlotDropDetector arg1, MovableObject arg2) {
        _clothName = string.Empty;
        // Clearing the name also keeps a later Start from resuming the analysis.
        if (_coroutine != null) StopCoroutine(_coroutine);
    }


    public void OnAccept(SlotDropDetector slotDropDetector, MovableObject movableObject) {
        if (!(movableObject is CharacterMovableObject)) return;

        _character = (CharacterMovableObject) movableObject;

        //search for cloth slot
        var clothSlot = _character.gameObject.GetComponentInChildren<ClothDropDetector>();

        if (!clothSlot) {
            Debug.Log("Cloth not found");
            return;
        }

        //search for removing cloth
        _cloth = clothSlot.BaseCloth;

        // The name is what links the character's cloth to a panel icon, matched by GameObject
        // name.
        _clothName = _cloth.name;

        //search for excepted item
        var panel = (ClothPanel) GameplayInterface.Panels[typeof(ClothPanel).ToString()];

        foreach (var icon in panel.Icons) {
            if (icon.MovableObject.name == _clothName) {
                // An icon that is already enabled ends the search with no coroutine; each disabled
                // icon with this name starts one.
                if (!icon.MovableObject.IsDisable)
                    break;

                _coroutine = StartCoroutine(StartAnalyseEnumerator(_clothName, _character));
            }
        }
    }

    private IEnumerator StartAnalyseEnumerator(string clothName, CharacterMovableObject character) {
        // Unpausing lets the animation run; the loop then waits frame by frame until something
        // outside this method sets "paused" back to true.
        IsAnimatorPaused = false;
        while (!IsAnimatorStopped()) yield return new WaitForEndOfFrame();
        var panel = (ClothPanel) GameplayInterface.Panels[typeof(ClothPanel).ToString()];

        if (!panel) throw new Exception("Cloth panel not found");

        var panelIcons = panel.Icons;

        var found = false;
        foreach (var item in panelIcons)
            if (item.MovableObject.name == clothName) {
                var panelItem = item.MovableObject as ClothMovableObject;

                found = true;
                item.Activate();
                panelItem.IsDisable=false;
                StartCoroutine(panel.ScrollTo(item));
                break;
            }

        if (!found)
            Debug.Log("[Debug] no acceptable icon found");
    }
}
