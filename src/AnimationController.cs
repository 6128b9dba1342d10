/*
 * Translates game events and direct calls into Animator trigger parameters, so the character's
 * animation follows what the player does. While the component is enabled, it subscribes seven
 * handlers to the shared EventManager singleton. Each handler funnels into PlayAnimation, which
 * stores the requested state in eAnimations and sets the matching trigger. Start plays whatever
 * state was serialized, and Resetted forces RUN. The CurrentAnimation setter skips unchanged
 * values, but the handlers call PlayAnimation directly, so a repeated event sets its trigger
 * again.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    public enum E_ANIMATIONS
    {
        RUN,
        HOVER,
        FALL,
        DIE,
        JUMP,
        SLIDE,
        ATTACK,
        UPPERCUT,
        PELEKICK,
        IDLE,
        OBSTACLE_HIT
    };
    [SerializeField]
    private E_ANIMATIONS eAnimations = E_ANIMATIONS.IDLE;

    [SerializeField]
    private Animator animationControllerRef = null;

    public E_ANIMATIONS CurrentAnimation
    {
        get { return eAnimations; }
        set
        {
            // Assigning the current value does nothing. For example, setting RUN while already in
            // RUN sets no trigger.
            if (value != eAnimations)
            {
                eAnimations = value;
                PlayAnimation(eAnimations);
            }
        }
    }

    private void PlayAnimation(E_ANIMATIONS a_eAnimation)
    {
        // Without an Animator, nothing plays and eAnimations is left unchanged. A handler's call
        // therefore records nothing, although the setter has already stored its own value by this
        // point.
        if (animationControllerRef == null)
        {
            DebugUtils.LogWarning("=> Animator reference not found in AnimationController.cs");
            return;
        }


        eAnimations = a_eAnimation;
        switch (eAnimations)
        {
            case E_ANIMATIONS.RUN:
                animationControllerRef.SetTrigger("run");
                break;
            case E_ANIMATIONS.HOVER:
                animationControllerRef.SetTrigger("fly");
                break;
            case E_ANIMATIONS.FALL:
                animationControllerRef.SetTrigger("falling");
                break;
            case E_ANIMATIONS.DIE:
                animationControllerRef.SetTrigger("death");
                break;
            case E_ANIMATIONS.JUMP:
                animationControllerRef.SetTrigger("jump");
                // An Animator trigger stays set until a transition consumes it. A slide trigger
                // still pending from an earlier swipe down is cleared here, so it does not fire
                // after the jump.
                animationControllerRef.ResetTrigger("slide");
                break;
            case E_ANIMATIONS.SLIDE:
                animationControllerRef.SetTrigger("slide");
                break;
            // ATTACK, UPPERCUT and PELEKICK only update eAnimations; no trigger is set for them.
            case E_ANIMATIONS.ATTACK:
                break;
            case E_ANIMATIONS.UPPERCUT:
                break;
            case E_ANIMATIONS.PELEKICK:
                break;
			case E_ANIMATIONS.IDLE:
                animationControllerRef.SetTrigger("idle");
				break;
            case E_ANIMATIONS.OBSTACLE_HIT:
                animationControllerRef.SetTrigger("hit");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Calls PlayAnimation directly, so the run trigger is set even when eAnimations is already
    /// RUN.
    /// </summary>
    public void Resetted()
    {
        DebugUtils.Log("Run Now", 14, DebugCategory.ALL);
		PlayAnimation (E_ANIMATIONS.RUN);
    }

    void Start()
    {
        PlayAnimation(eAnimations);
    }

    /// <summary>
    /// Handlers are added each time the object is enabled, as OnDisable removes them.
    /// </summary>
    void OnEnable()
    {
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputSwipeUp, OnPlayerJump);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.Idle, PlayIdleAnimation);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.Run, OnPlayerRun);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputSwipeDown, OnPlayerSlide);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputTapHold, OnInputTapHold);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputTapHoldRelease, OnInputTapHoldRelease);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.ObstacleHit, OnObstacleHit);
    }

    void Update()
    {
    }

    void OnDisable()
    {
        // Deregistration is skipped when the singleton instance tests false, which for a Unity
        // object includes one that has already been destroyed.
        if (SingleTon<EventManager>.Instance)
        {
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputSwipeUp, OnPlayerJump);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.Idle, PlayIdleAnimation);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.Run, OnPlayerRun);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputSwipeDown, OnPlayerSlide);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputTapHold, OnInputTapHold);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputTapHoldRelease, OnInputTapHoldRelease);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.ObstacleHit, OnObstacleHit);
        }
    }

    void OnPlayerJump(params object[] args)
    {
        PlayAnimation(E_ANIMATIONS.JUMP);
    }

    void OnPlayerRun(params object[] args)
    {
        PlayAnimation(E_ANIMATIONS.RUN);
    }
	
    void OnObstacleHit(params object[] args)
    {
        PlayAnimation(E_ANIMATIONS.OBSTACLE_HIT);
    }


    void OnPlayerSlide(params object[] args)
    {
        PlayAnimation(E_ANIMATIONS.SLIDE);

    }

    void OnInputTapHold(params object[] args)
    {
        PlayAnimation(E_ANIMATIONS.HOVER);
    }

    public void PlayIdleAnimation(params object[] args)
    {
        PlayAnimation(E_ANIMATIONS.IDLE);

    }
    void OnInputTapHoldRelease(params object[] args)
    {
        // The fly trigger is cleared before RUN is set, so a fly trigger not yet consumed does not
        // stay pending after the hold ends.
        animationControllerRef.ResetTrigger("fly");
        PlayAnimation(E_ANIMATIONS.RUN);
    }
}
