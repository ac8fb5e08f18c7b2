/*
 * Turns the footstep ray-cast system off while the parent character is in one of the states in
 * disableStates, and back on when it leaves them. It subscribes to the CharacterStateProvider
 * found among its parents and passes itself as the requester to RequestDisable and ReleaseDisable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MazeMovement;

public class FootStepSoundManager : MonoBehaviour
{
    private CharacterStateProvider _characterStateProvider;
    private CharacterState         lastState;

    [SerializeField] private FootStepRayCastSystem footStepSystem;

    [SerializeField]
    private List<CharacterState> disableStates = new List<CharacterState>()
                                                 {
        CharacterState.sliding, CharacterState.tubeSliding
    };


    private CharacterStateProvider characterStateProvider
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null test, so a provider once found stays
            // cached even after it is destroyed; a null result leaves the field null, and the next
            // access searches the parents again.
            if (ReferenceEquals(_characterStateProvider, null))
            {
                _characterStateProvider = Hierarchy.GetComponentInParents<CharacterStateProvider>(transform);
            }

            return _characterStateProvider;
        }
    }


    private void Start()
    {
        if (characterStateProvider != null)
        {
            characterStateProvider.onStateChanged += OnCharacterStateChanged;
        }
    }


    private void OnEnable()
    {
        // Start makes the first subscription, once the character sits under its provider; this
        // renews it after OnDisable, for a provider already found.
        if (!ReferenceEquals(_characterStateProvider, null))
        {
            _characterStateProvider.onStateChanged += OnCharacterStateChanged;
        }
    }


    private void OnDisable()
    {
        if (characterStateProvider != null)
        {
            characterStateProvider.onStateChanged -= OnCharacterStateChanged;
        }

        // This runs even when no provider was found, so disabling this component always calls
        // ReleaseDisable for it, whatever the last state was.
        footStepSystem.ReleaseDisable(this);
    }


    private void OnCharacterStateChanged(CharacterState newState)
    {
        // A repeat of the current state is ignored. lastState starts at the enum's default value,
        // so a first change to that value is ignored too.
        if (newState == lastState)
        {
            return;
        }

        if (disableStates.Contains(newState))
        {
            footStepSystem.RequestDisable(this);
        }
        else
        {
            footStepSystem.ReleaseDisable(this);
        }

        lastState = newState;
    }
}
