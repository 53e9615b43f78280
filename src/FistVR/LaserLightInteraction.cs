/*
 * Turns a dial on a laser or light into option steps on its LaserLightAttachment. A click without
 * grabbing steps OptionType once, up or down depending on DoesFlickIncrement. While the dial is
 * held, each frame measures how far the hand's right vector has twisted around the dial's up axis
 * and adds that to a running total. The option steps once whenever the total passes
 * RotationMagnitudePerOption degrees, and the remainder is kept. A sound and a haptic buzz confirm
 * each step that actually changed the value.
 */
using UnityEngine;

namespace FistVR
{
    // Turning the dial of a laser or light changes the selected option.
    public class LaserLightInteraction : FVRInteractiveObject
    {
        public LaserLightAttachment Controller;
        public LaserLightOptionType OptionType;
        public bool ForceAlwaysInteractable;
        /// <summary>
        /// Degrees of twist per step. A negative value keeps the same size but reverses which
        /// direction of turning increments.
        /// </summary>
        public float RotationMagnitudePerOption = 15f;
        public bool DoesFlickIncrement = true;
        private Vector3 lastHandRight = Vector3.zero;
        /// <summary>
        /// Twist not yet turned into a step. It is never reset, so leftover degrees carry over into
        /// the next grab.
        /// </summary>
        private float m_curRot;

        public override bool IsInteractable()
        {
            // Requires Controller to be set. The dial is interactable while its attachment is
            // mounted or held, while the override firearm is held, or always if
            // ForceAlwaysInteractable is set.
            return (Controller.Attachment != null && (Controller.Attachment.curMount != null || Controller.Attachment.IsHeld))
                   || (Controller.OverrideFireArm != null && Controller.OverrideFireArm.IsHeld)
                   || ForceAlwaysInteractable;
        }

        public override void SimpleInteraction(FVRViveHand hand)
        {
            base.SimpleInteraction(hand);
            // This click sounds on every press whether or not the value changes; the second click
            // and the buzz below need didChange.
            SM.PlayCoreSound(FVRPooledAudioType.UIChirp, ManagerSingleton<SM>.Instance.AudioEvent_AttachmentClick_Minor, base.transform.position);
            bool didChange = false;
            if (DoesFlickIncrement)
            {
                Controller.IncrementOptionValue(OptionType, ref didChange);
            }
            else
            {
                Controller.DecrementOptionValue(OptionType, ref didChange);
            }
            if (didChange)
            {
                SM.PlayCoreSound(FVRPooledAudioType.UIChirp, ManagerSingleton<SM>.Instance.AudioEvent_AttachmentClick_Minor, base.transform.position);
                hand.Buzz(hand.Buzzer.Buzz_OnHoverInteractive);
            }
        }

        public override void BeginInteraction(FVRViveHand hand)
        {
            base.BeginInteraction(hand);
            // Seeds the reference direction from the grab pose, so the first update measures twist
            // from there rather than from a zero vector.
            lastHandRight = Vector3.ProjectOnPlane(hand.Input.FilteredRight, base.transform.up);
        }

        public override void UpdateInteraction(FVRViveHand hand)
        {
            base.UpdateInteraction(hand);
            if (IsHeld)
            {
                Vector3 handRight = Vector3.ProjectOnPlane(m_hand.Input.FilteredRight, base.transform.up);
                // Reprojecting the stored vector onto the current up axis keeps the angle correct
                // if the dial itself has tilted since the last frame.
                Vector3 previousRight = Vector3.ProjectOnPlane(lastHandRight, base.transform.up);
                // Signed angle in degrees between the previous and current
                // hand-right directions, measured around the dial's up axis.
                float angle = Mathf.Atan2(Vector3.Dot(base.transform.up, Vector3.Cross(handRight, previousRight)), Vector3.Dot(handRight, previousRight)) * Mathf.Rad2Deg;
                if (RotationMagnitudePerOption < 0f)
                {
                    angle = -angle;
                }
                m_curRot += angle;
                // At most one step happens per frame. With 15 degrees per option, a total of 10
                // plus a 38 degree twist gives 48: one increment, with 33 left over, which steps
                // again on the next frame.
                if (m_curRot > Mathf.Abs(RotationMagnitudePerOption))
                {
                    m_curRot -= Mathf.Abs(RotationMagnitudePerOption);
                    bool didChange = false;
                    if (GM.Options.ControlOptions.ScopeAutoMenuOpen == ControlOptions.ScopeDialAutoMenuOpen.Enabled)
                    {
                        // When the auto menu option is enabled, the attachment's UI is opened
                        // before the value steps.
                        Controller.OpenUIAndSetValue(OptionType);
                    }
                    Controller.IncrementOptionValue(OptionType, ref didChange);
                    if (didChange)
                    {
                        SM.PlayCoreSound(FVRPooledAudioType.UIChirp, ManagerSingleton<SM>.Instance.AudioEvent_AttachmentClick_Minor, base.transform.position);
                        hand.Buzz(hand.Buzzer.Buzz_OnHoverInteractive);
                    }
                }
                else if (m_curRot < -Mathf.Abs(RotationMagnitudePerOption))
                {
                    m_curRot += Mathf.Abs(RotationMagnitudePerOption);
                    bool didChange = false;
                    if (GM.Options.ControlOptions.ScopeAutoMenuOpen == ControlOptions.ScopeDialAutoMenuOpen.Enabled)
                    {
                        Controller.OpenUIAndSetValue(OptionType);
                    }
                    Controller.DecrementOptionValue(OptionType, ref didChange);
                    if (didChange)
                    {
                        SM.PlayCoreSound(FVRPooledAudioType.UIChirp, ManagerSingleton<SM>.Instance.AudioEvent_AttachmentClick_Minor, base.transform.position);
                        hand.Buzz(hand.Buzzer.Buzz_OnHoverInteractive);
                    }
                }
                // Stores the projected current direction as the reference for the next frame's
                // twist.
                lastHandRight = handRight;
            }
        }

        public override void EndInteraction(FVRViveHand hand)
        {
            base.EndInteraction(hand);
        }
    }
}
