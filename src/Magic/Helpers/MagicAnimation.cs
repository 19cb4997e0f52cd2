/*
 * Static coroutine helpers that move a transform, rigidbody, colour, material value, animator
 * weight or canvas group from a start value to an end value over time. Most of them follow one
 * pattern: capture the start value and start time, compute t with ElapsedRatio each frame,
 * interpolate, and yield until t passes 1, so the last frame lands on the end value. The
 * coroutines do nothing on their own; a MonoBehaviour must pass them to StartCoroutine.
 * CrossFadeAlphaCanvasGroup is the exception and starts its own coroutine on a singleton handler.
 * A few non-coroutine helpers ease vectors or query an Animator's parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Magic.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Magic.Helpers {
    public static class MagicAnimation {
        /// <summary>
        /// Elapsed time as a fraction of the duration; a duration of zero or less gives infinity,
        /// so the interpolation lands on its end value at once and the loop ends.
        /// </summary>
        static float ElapsedRatio(float elapsed, float duration) {
            // Example: 0.5 s elapsed of a 2 s duration gives 0.25, and 2.1 s gives 1.05, which
            // ends the while(t <= 1f) loops used throughout this class.
            return duration > 0 ? elapsed / duration : float.PositiveInfinity;
        }

        #region Animator Coroutine
        public static IEnumerator PlayAnimatorStateWhenPossible(Animator animator, string state, float blend = 0, int index = 0) {
            // The state name is checked by its hash on layer index, so a missing animator or an
            // unknown state ends the coroutine without doing anything.
            if(!animator || animator.HasState(index, Animator.StringToHash(state)) == false)
                yield break;

            // A speed of zero or less counts as paused; the coroutine waits frame by frame until
            // the speed is positive and rechecks each frame that the animator still exists.
            while(animator && animator.speed <= 0)
                yield return null;
            // blend is passed as CrossFade's transition duration.
            if(animator)
                animator.CrossFade(state, blend);
        }
        #endregion
        #region Position Coroutines
        public static IEnumerator MoveToTarget(Transform toMove, Vector3 endPos, float timeToMove, bool destroyAtEnd = false) {
            // The start position is captured once, so any other movement of toMove during the
            // coroutine is overwritten each frame. Example: with timeToMove 2, one second in t is
            // 0.5 and the object sits halfway.
            var startPos = toMove.position;
            float startTime = Time.time;
            float t = 0f;

            while(t <= 1f) {
                // t is not clamped and can pass 1 on the last frame. Vector3.Lerp clamps, so the
                // final position is exactly endPos. The loop runs until t exceeds 1, so there is
                // always one frame at the end. A timeToMove of zero or less makes t infinity at
                // once.
                t = ElapsedRatio(Time.time - startTime, timeToMove);
                toMove.position = Vector3.Lerp(startPos, endPos, t);
                yield return null;
            }
            // Destroys the whole GameObject, not just the Transform, after the frame that reached
            // endPos.
            if(destroyAtEnd)
                GameObject.Destroy(toMove.gameObject);
        }

        public static IEnumerator ChangeCoordinateTo(Transform toMove, float endPos, float timeToMove, MagicMath.Coordinate coordinate) {
            // Only the chosen axis is interpolated from its starting value. The other two are read
            // from the live position each frame, so other code can move them meanwhile. A
            // coordinate other than x, y or z changes nothing, but the loop still runs for
            // timeToMove.
            Vector3 startPos = toMove.position;
            var startTime = Time.time;
            var t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio(Time.time - startTime, timeToMove);
                switch(coordinate) {
                    case MagicMath.Coordinate.x:
                        toMove.position = new Vector3(Mathf.Lerp(startPos.x, endPos, t), toMove.position.y, toMove.position.z);
                        break;
                    case MagicMath.Coordinate.y:
                        toMove.position = new Vector3(toMove.position.x, Mathf.Lerp(startPos.y, endPos, t), toMove.position.z);
                        break;
                    case MagicMath.Coordinate.z:
                        toMove.position = new Vector3(toMove.position.x, toMove.position.y, Mathf.Lerp(startPos.z, endPos, t));
                        break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Eases each component with Mathf.SmoothStep, which clamps ratio to 0..1 and slows the
        /// start and the end. Example: ratio 0.25 moves 0.15625 of the way, and ratio 0.5 moves
        /// exactly half.
        /// </summary>
        public static Vector3 SmoothStep(Vector3 origin, Vector3 target, float ratio) {
            Vector3 result;
            result.x = Mathf.SmoothStep(origin.x, target.x, ratio);
            result.y = Mathf.SmoothStep(origin.y, target.y, ratio);
            result.z = Mathf.SmoothStep(origin.z, target.z, ratio);
            return result;
        }

        /// <summary>
        /// The same per-component easing in two dimensions.
        /// </summary>
        public static Vector2 SmoothStep(Vector2 origin, Vector2 target, float ratio) {
            Vector2 result;
            result.x = Mathf.SmoothStep(origin.x, target.x, ratio);
            result.y = Mathf.SmoothStep(origin.y, target.y, ratio);
            return result;
        }
        #endregion
        #region Rotation Coroutines

        public static IEnumerator ChangeRotationTo(Transform toRot, Quaternion endRot, float timeToRot) {
            // Quaternion.Lerp clamps t and normalises its result, so the final frame sets endRot
            // exactly.
            var startRot = toRot.rotation;
            float startTime = Time.time;
            float t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio(Time.time - startTime, timeToRot);
                toRot.rotation = Quaternion.Lerp(startRot, endRot, t);
                yield return null;
            }
        }

        /// <summary>
        /// Starts from the given startRot instead of the current rotation, so the transform snaps
        /// close to startRot on the first frame.
        /// </summary>
        public static IEnumerator ChangeRotationTo(Transform toRot, Quaternion endRot, float timeToRot, Quaternion startRot) {
            float startTime = Time.time;
            float t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio(Time.time - startTime, timeToRot);
                toRot.rotation = Quaternion.Lerp(startRot, endRot, t);
                yield return null;
            }
        }
        #endregion
        #region Scale Coroutines
        public static IEnumerator ChangeScaleTo(Transform toScale, Vector3 endScale, float timeToChange, AnimationCurve curveToFollow = null) {
            // The start scale is taken once from localScale, so other scaling during the coroutine
            // is overwritten.
            var startScale = toScale.localScale;
            float startTime = Time.time;
            float t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio(Time.time - startTime, timeToChange);

                // With a curve, its value scales the whole change: scale = start + curve(t) * (end
                // - start). Curve values above 1 overshoot and values below 0 pass the start. On
                // the last frame t is above 1, so the final scale equals endScale only if the
                // curve returns 1 there.
                if(curveToFollow != null) {
                    Vector3 localEnd = (endScale - startScale);
                    toScale.localScale = startScale + (curveToFollow.Evaluate(t) * localEnd);
                } else
                    toScale.localScale = Vector3.Lerp(startScale, endScale, t);

                yield return null;
            }
        }

        public static IEnumerator ChangeScaleToWithCondition(Transform toScale, Vector3 endScale, float timeToChange, AnimationCurve curveToFollow = null, Func<bool> condition = null) {
            var startScale = toScale.localScale;
            // Time grows from Time.deltaTime only on frames where condition is null or true, so a
            // false condition pauses the animation without losing progress. Example: duration 2
            // with the condition false for 1 s finishes after about 3 s.
            float time = 0f;
            float t = 0f;

            while(t <= 1f) {
                if(condition == null || condition()) {
                    t = ElapsedRatio(time, timeToChange);

                    if(curveToFollow != null) {
                        Vector3 localEnd = (endScale - startScale);
                        toScale.localScale = startScale + (curveToFollow.Evaluate(t) * localEnd);
                    } else
                        toScale.localScale = Vector3.Lerp(startScale, endScale, t);

                    // Added after applying, so the first applied frame uses t = 0 and shows the
                    // start scale.
                    time += Time.deltaTime;
                }

                // The coroutine yields even on paused frames, so it keeps polling condition every
                // frame.
                yield return null;
            }
        }
        #endregion
        #region Value Coroutines
        public static IEnumerator ChangeValueTo(MagicUtility.Handle<float> toChange, float endValue, float timeToChange, AnimationCurve curveToFollow = null) {
            // Reads the start once from toChange.value and writes back through it each frame; a
            // curve scales the difference as in ChangeScaleTo.
            float start = toChange.value;
            float startTime = Time.time;
            float t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio(Time.time - startTime, timeToChange);

                if(curveToFollow != null) {
                    float localEnd = (endValue - start);
                    toChange.value = start + (curveToFollow.Evaluate(t) * localEnd);
                } else
                    toChange.value = Mathf.Lerp(start, endValue, t);

                yield return null;
            }
        }


        /// <summary>
        /// Starts from the given startScale rather than the current localScale, so the first frame
        /// jumps to it.
        /// </summary>
        public static IEnumerator ChangeScaleTo(Transform toScale, Vector3 endScale, float timeToChange, Vector3 startScale, AnimationCurve curveToFollow = null) {
            float startTime = Time.time;
            float t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio(Time.time - startTime, timeToChange);

                if(curveToFollow != null) {
                    Vector3 localEnd = (endScale - startScale);
                    toScale.localScale = startScale + (curveToFollow.Evaluate(t) * localEnd);
                } else
                    toScale.localScale = Vector3.Lerp(startScale, endScale, t);

                yield return null;
            }
        }
        #endregion
        #region Physics Coroutines
        /// <summary>
        /// One shared WaitForFixedUpdate instance. Yielding it resumes after the next physics step,
        /// so the force and torque helpers act once per fixed update.
        /// </summary>
        private static WaitForFixedUpdate wait = new WaitForFixedUpdate();
        public static IEnumerator ApplyForce(Rigidbody2D toMove, Vector2 force, float duration, AnimationCurve forceCurve = null) {
            float startTime = Time.time;
            float t = 0f;
            var initialForce = force;
            // A duration of zero or less skips the loop, so no force is applied. Here t is a raw
            // ratio and does not come from ElapsedRatio.
            while(t <= 1f && duration > 0) {
                t = (Time.time - startTime) / duration;

                // Without a usable curve the force stays at its initial value; with one it is
                // scaled by the curve. Example: force (10, 0) and a curve value of 0.5 give (5,
                // 0).
                if(forceCurve != null && forceCurve.keys.Count() > 0 && forceCurve.length > 0 && !float.IsNaN(t))
                    force = initialForce * forceCurve.Evaluate(t);

                // Stops before AddForce if the body was destroyed or MagicGeometry.IsValid rejects
                // the force.
                if(!toMove || !MagicGeometry.IsValid(force))
                    break;

                toMove.AddForce(force);
                yield return wait;
            }
        }

        public static IEnumerator ApplyTorque(Rigidbody2D toRotate, float torqueValue, float duration) {
            float startTime = Time.time;
            float t = 0f;

            // Adds the same torque on each fixed update until duration has passed.
            while(t <= 1f) {
                t = (Time.time - startTime) / duration;
                toRotate.AddTorque(torqueValue);
                yield return wait;
            }
        }
        #endregion
        #region Fade Alpha
        public static IEnumerator FadeAlpha(IEnumerable<SpriteRenderer> renderers, float startingAlpha, float newAlpha, float timeToFade, GameObject desactivateAtEnd, bool realTime = false) {
            // With realTime, elapsed time comes from unscaled time and each wait is waitRealTime,
            // so the fade still runs while Time.timeScale is 0.
            float startTime = realTime ? Time.unscaledTime : Time.time;
            float t = 0f;

            // Count() enumerates the sequence. A null or empty one skips the fade, but
            // desactivateAtEnd is still deactivated.
            if(renderers != null && renderers.Count() > 0) {
                while(t <= 1f) {
                    foreach(var rend in renderers) {
                        t = ElapsedRatio((realTime ? Time.unscaledTime : Time.time) - startTime, timeToFade);
                        // Only alpha changes: both ends of the Lerp copy the renderer's current
                        // RGB, so colour changes made elsewhere during the fade are kept.
                        rend.color = Color.Lerp(new Color(rend.color.r, rend.color.g, rend.color.b, startingAlpha), new Color(rend.color.r, rend.color.g, rend.color.b, newAlpha), t);
                    }
                    yield return realTime ? waitRealTime : null;//Wait for this frame to finish
                }
            }
            if(desactivateAtEnd)
                desactivateAtEnd.SetActive(false);
        }

        /// <summary>
        /// Blinks between two colours. t counts time in the current colour and flips the colour
        /// once that colour's time is exceeded, while totalTime bounds the whole effect. Both use
        /// scaled deltaTime, so the effect halts while timeScale is 0.
        /// </summary>
        public static IEnumerator SwitchBetweenColors(Image renderer, Color color1, Color color2, float timeInColor1, float timeInColor2, float totalDuration, bool firstIsColor2 = false) {
            bool isColor1 = !firstIsColor2;
            if(isColor1)
                renderer.color = color1;
            else
                renderer.color = color2;

            float t = 0f;
            float totalTime = 0;

            // Example: timeInColor1 0.2, timeInColor2 0.1 and totalDuration 1 give a cycle of
            // about 0.3 s, so a little over three cycles.
            while(totalTime <= totalDuration) {
                totalTime += Time.deltaTime;
                t += Time.deltaTime;
                if(isColor1) {
                    if(t > timeInColor1) {
                        t = 0f;
                        renderer.color = color2;
                        isColor1 = false;
                    }
                } else {
                    if(t > timeInColor2) {
                        t = 0f;
                        renderer.color = color1;
                        isColor1 = true;
                    }
                }

                yield return null;
            }
            // Always ends on color1, even when firstIsColor2 was set.
            renderer.color = color1;
        }
        /// <summary>
        /// Ping-pongs between the colours. Each phase lerps from one colour to the other over
        /// timeSwitching, then snaps to the target and reverses. Example: timeSwitching 0.5 and
        /// totalDuration 2 give about four half-cycles.
        /// </summary>
        public static IEnumerator SwitchSmoothBetweenColors(Image renderer, Color color1, Color color2, float timeSwitching, float totalDuration, bool firstIsColor2 = false) {
            bool isColor1 = !firstIsColor2;
            if(isColor1)
                renderer.color = color1;
            else
                renderer.color = color2;

            float t = 0f;
            float totalTime = 0;

            while(totalTime <= totalDuration) {
                totalTime += Time.deltaTime;
                t += Time.deltaTime;
                if(isColor1) {
                    renderer.color = Color.Lerp(color1, color2, t / timeSwitching);
                    if(t > timeSwitching) {
                        t = 0f;
                        renderer.color = color2;
                        isColor1 = false;
                    }
                } else {
                    renderer.color = Color.Lerp(color2, color1, t / timeSwitching);
                    if(t > timeSwitching) {
                        t = 0f;
                        renderer.color = color1;
                        isColor1 = true;
                    }
                }

                yield return null;
            }
            // Ends on color1 whatever phase was running.
            renderer.color = color1;
        }

        /// <summary>
        /// SpriteRenderer version of the Image blink, with the same timing and the same ending on
        /// color1.
        /// </summary>
        public static IEnumerator SwitchBetweenColors(SpriteRenderer renderer, Color color1, Color color2, float timeInColor1, float timeInColor2, float totalDuration, bool firstIsColor2 = false) {
            bool isColor1 = !firstIsColor2;
            if(isColor1)
                renderer.color = color1;
            else
                renderer.color = color2;

            float t = 0f;
            float totalTime = 0;

            while(totalTime <= totalDuration) {
                totalTime += Time.deltaTime;
                t += Time.deltaTime;
                if(isColor1) {
                    if(t > timeInColor1) {
                        t = 0f;
                        renderer.color = color2;
                        isColor1 = false;
                    }
                } else {
                    if(t > timeInColor2) {
                        t = 0f;
                        renderer.color = color1;
                        isColor1 = true;
                    }
                }

                yield return null;
            }
            renderer.color = color1;
        }

        public static IEnumerator FadeAlpha(IEnumerable<Image> renderers, float startingAlpha, float newAlpha, float timeToFade, GameObject desactivateAtEnd = null, Action todoAtEnd = null, bool realTime = false) {

            // Same alpha-only fade as the SpriteRenderer version, but the loop runs only when the
            // sequence has entries.
            if(renderers != null && renderers.Count() > 0) {
                float startTime = realTime ? Time.unscaledTime : Time.time;
                float t = 0f;

                while(t <= 1f) {
                    // Destroyed entries are skipped; t advances even when every entry is destroyed.
                    t = ElapsedRatio((realTime ? Time.unscaledTime : Time.time) - startTime, timeToFade);
                    foreach(var rend in renderers) {
                        if(rend) {
                            rend.color = Color.Lerp(new Color(rend.color.r, rend.color.g, rend.color.b, startingAlpha), new Color(rend.color.r, rend.color.g, rend.color.b, newAlpha), t);
                        }
                    }
                    yield return realTime ? waitRealTime : null;//Wait for this frame to finish
                }
            }
            if(desactivateAtEnd)
                desactivateAtEnd.SetActive(false);

            if(todoAtEnd != null)
                todoAtEnd();
        }
        /// <summary>
        /// Text version with the same check for destroyed entries, but without an end callback.
        /// </summary>
        public static IEnumerator FadeAlpha(IEnumerable<Text> renderers, float startingAlpha, float newAlpha, float timeToFade, GameObject desactivateAtEnd = null, bool realTime = false) {

            if(renderers != null && renderers.Count() > 0) {
                float startTime = realTime ? Time.unscaledTime : Time.time;
                float t = 0f;

                while(t <= 1f) {
                    t = ElapsedRatio((realTime ? Time.unscaledTime : Time.time) - startTime, timeToFade);
                    foreach(var rend in renderers) {
                        if(rend) {
                            rend.color = Color.Lerp(new Color(rend.color.r, rend.color.g, rend.color.b, startingAlpha), new Color(rend.color.r, rend.color.g, rend.color.b, newAlpha), t);
                        }
                    }
                    yield return realTime ? waitRealTime : null;//Wait for this frame to finish
                }
            }
            if(desactivateAtEnd)
                desactivateAtEnd.SetActive(false);
        }

        public static IEnumerator FadeAlpha(IEnumerable<Renderer> renderers, float startingAlpha, float newAlpha, float timeToFade, GameObject desactivateAtEnd = null, bool realTime = false) {

            if(renderers != null && renderers.Count() > 0) {
                float startTime = realTime ? Time.unscaledTime : Time.time;
                float t = 0f;

                while(t <= 1f) {
                    foreach(var rend in renderers) {
                        t = ElapsedRatio((realTime ? Time.unscaledTime : Time.time) - startTime, timeToFade);
                        // Fades the material colour. Reading Renderer.material gives each renderer
                        // its own material instance, so a shared material asset is not changed.
                        rend.material.color = Color.Lerp(new Color(rend.material.color.r, rend.material.color.g, rend.material.color.b, startingAlpha), new Color(rend.material.color.r, rend.material.color.g, rend.material.color.b, newAlpha), t);
                    }
                    yield return realTime ? waitRealTime : null;//Wait for this frame to finish
                }
            }
            if(desactivateAtEnd)
                desactivateAtEnd.SetActive(false);
        }



        /// <summary>
        /// Interpolates a float shader property by its ID, such as one from Shader.PropertyToID. A
        /// missing material ends the coroutine at once.
        /// </summary>
        public static IEnumerator FadeMatParam(Material mat, float startingAlpha, float newAlpha, float timeToFade, int paramID) {
            if(mat) {
                float startTime = Time.time;
                float t = 0f;

                while(t <= 1f) {
                    t = ElapsedRatio(Time.time - startTime, timeToFade);
                    mat.SetFloat(paramID, Mathf.Lerp(startingAlpha, newAlpha, t));
                    yield return null;//Wait for this frame to finish
                }
            }
        }

        /// <summary>
        /// Single-Text version of the sequence fade; it keeps RGB and changes only alpha.
        /// </summary>
        public static IEnumerator FadeAlpha(Text txt, float startingAlpha, float newAlpha, float timeToFade, GameObject desactivateAtEnd = null, bool realTime = false) {
            float startTime = realTime ? Time.unscaledTime : Time.time;
            float t = 0f;

            while(t <= 1f) {
                t = ElapsedRatio((realTime ? Time.unscaledTime : Time.time) - startTime, timeToFade);
                txt.color = Color.Lerp(new Color(txt.color.r, txt.color.g, txt.color.b, startingAlpha), new Color(txt.color.r, txt.color.g, txt.color.b, newAlpha), t);
                yield return realTime ? waitRealTime : null;//Wait for this frame to finish
            }
            if(desactivateAtEnd)
                desactivateAtEnd.SetActive(false);
        }
        #endregion

        /// <summary>
        /// A zero-second realtime wait shared by every realTime fade. Yielding it resumes on a
        /// later frame whatever the timeScale.
        /// </summary>
        static WaitForSecondsRealtime waitRealTime = new WaitForSecondsRealtime(0);

        public static IEnumerator ChangeLayerWeight(Animator animator, int layer, float newWeight, float timeToFade) {
            float startTime = Time.time;
            float t = 0f;
            float startingWeight = animator.GetLayerWeight(layer);

            // When the layer already has newWeight the coroutine ends at once; otherwise the
            // weight moves linearly in scaled time.
            if(startingWeight != newWeight) {
                while(t <= 1f) {
                    t = ElapsedRatio(Time.time - startTime, timeToFade);
                    animator.SetLayerWeight(layer, Mathf.Lerp(startingWeight, newWeight, t));
                    yield return null;//Wait for this frame to finish
                }
            }
        }

        /// <summary>
        /// Linear search by name through the passed array. The animator argument itself is not
        /// read, and a null array gives false.
        /// </summary>
        public static bool HasParameter(this Animator animator, AnimatorControllerParameter[] animatorParams, string paramName) {
            if(animatorParams == null)
                return false;
            for(int i = 0; i < animatorParams.Length; i++) {
                if(animatorParams[i].name == paramName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares nameHash, so paramName must be a hash, such as one from Animator.StringToHash,
        /// and not an index.
        /// </summary>
        public static bool HasParameter(this Animator animator, AnimatorControllerParameter[] animatorParams, int paramName) {
            for(int i = 0; i < animatorParams.Length; i++) {
                if(animatorParams[i].nameHash == paramName)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Sets a trigger and resets it after a duration
        /// </summary>

        public static IEnumerator SetTriggerAndReset(this Animator anim, string paramName, float duration) {
            // WaitForSeconds uses scaled time, so the trigger is cleared after duration if nothing
            // consumed it. While timeScale is 0 it is not cleared.
            anim.SetTrigger(paramName);
            yield return new WaitForSeconds(duration);
            anim.ResetTrigger(paramName);
        }

        public static IEnumerator LaunchAtEndOfAnim(this Animator anim, string stateName, Action toLaunch, int layer = 0) {
            if(toLaunch != null) {
                // Waits first until the state is current on layer, then until it is no longer
                // current, and only then calls toLaunch. If the state is never entered, toLaunch
                // is never called; a null toLaunch ends the coroutine at once.
                while(!anim.GetCurrentAnimatorStateInfo(layer).IsName(stateName)) {
                    yield return null;
                }
                while(anim.GetCurrentAnimatorStateInfo(layer).IsName(stateName)) {
                    yield return null;
                }
                toLaunch();
            }
        }

        public static Coroutine CrossFadeAlphaCanvasGroup(this MonoBehaviour me, CanvasGroup canvasGrp, float alpha, float fadeDuration, bool unscaleTime = true, GameObject desactivateAtEnd = null, Action fadeDoneCallback = null) {
            // The coroutine runs on the singleton handler, not on me, so it keeps going if me is
            // disabled or destroyed. The returned Coroutine belongs to that handler, so it must be
            // stopped there.
            return SingletonMagic<CaldaZoCoroutineHandler>.singleton.StartCoroutine(CrossFadeAlphaCanvasGroupCoroutine(canvasGrp, alpha, fadeDuration, unscaleTime, desactivateAtEnd, fadeDoneCallback));
        }

        static IEnumerator CrossFadeAlphaCanvasGroupCoroutine(CanvasGroup canvasGrp, float alpha, float fadeDuration, bool unscaleTime, GameObject desactivateAtEnd, Action fadeDoneCallback = null) {
            if(!canvasGrp)
                yield break;

            float t = 0f;
            float startTime = 0;
            float startValue = 0;

            // Exceptions are swallowed here; if reading fails, startTime and startValue stay 0.
            try {
                startTime = unscaleTime ? Time.unscaledTime : Time.time;
                startValue = canvasGrp.alpha;
            } catch {
            }

            while(t <= 1f) {
                // Yields before the first update, so the alpha first changes one frame after the
                // start.
                yield return null;
                try {
                    // In scaled-time mode with the game paused, the frame is skipped and t does
                    // not advance until timeScale is positive again.
                    if(!unscaleTime && Time.timeScale == 0) {
                        continue;
                    }
                    // fadeDuration is divided directly. Mathf.Lerp clamps t, so a t above 1 gives
                    // the target alpha. Example: fadeDuration 0.5 and 0.25 s elapsed give t 0.5
                    // and the halfway alpha.
                    t = (((unscaleTime || Time.timeScale <= 0) ? Time.unscaledTime : Time.time) - startTime) / fadeDuration;

                    canvasGrp.alpha = Mathf.Lerp(startValue, alpha, t);
                } catch {
                }
            }
            try {
                // Sets the exact target alpha, then deactivates the object, then invokes the
                // callback, in that order. An exception in any step skips the steps after it.
                canvasGrp.alpha = alpha;
                if(desactivateAtEnd)
                    desactivateAtEnd.SetActive(false);

                fadeDoneCallback?.Invoke();
            } catch {
            }
        }
    }
}
