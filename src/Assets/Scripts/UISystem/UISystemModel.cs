using System;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
	/// <summary>
	/// Contain the main logic for the entire UI transition system
	/// Also has the needed UISystemView reference
	/// </summary>
	public class UISystemModel : MonoBehaviour
	{
		/// <summary>
		/// The ui system view.
		/// </summary>
		UISystemView uiSystemView;

		/// <summary>
		/// The type of the transition.
		/// </summary>
		TransitionType transitionType;

		/// <summary>
		/// The total transition.
		/// </summary>
		int totalTransition;

		#region UIBehaviour
		/// <summary>
		/// This handles the initialization of the system
		/// </summary>
		void Awake()
		{
			// Needs a UISystemView on the same object; every method here reads it.
			uiSystemView = GetComponent<UISystemView>();
		}
		#endregion

		#region Common
		/// <summary>
		/// This handles the resetting of this label to its starting point
		/// </summary>
		public void BackToStartingPosition()
		{
			// This specific if statement is for transition that has both slide and something else selected
			// Mainly for slide in case
			if (uiSystemView.isSlide)
			{
				// If the user selected custom position, which should override default system transition
				if (uiSystemView.isCustom)
				{
					// A custom position replaces both the slide-in start and the slide-out target.
					uiSystemView.myRectTransform.anchoredPosition3D = uiSystemView.customPos;
				}
				else
				{
					// Getting all 4 kind of enums for slidein
					switch (uiSystemView.transitionSlideIn)
					{
						// Starts just beyond the chosen edge, at the bound minus half the scaled
						// width. Example: minBoundX -1040, width 400 and canvas scale 1 give x
						// -1240. The int cast truncates toward zero.
						case SlideInDirection.LEFT:
							uiSystemView.myRectTransform.anchoredPosition3D = new Vector3(
								(int)(uiSystemView.minBoundX - (uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x / 2)),
								uiSystemView.originPos.y,
								uiSystemView.originPos.z);
							break;

						case SlideInDirection.RIGHT:
							uiSystemView.myRectTransform.anchoredPosition3D = new Vector3(
								(int)(uiSystemView.maxBoundX + ((uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2)),
								uiSystemView.originPos.y,
								uiSystemView.originPos.z);
							break;

						case SlideInDirection.TOP:
							uiSystemView.myRectTransform.anchoredPosition3D = new Vector3(
								uiSystemView.originPos.x,
								(int)(uiSystemView.maxBoundY + (uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2),
								uiSystemView.originPos.z);
							break;

						case SlideInDirection.BOTTOM:
							uiSystemView.myRectTransform.anchoredPosition3D = new Vector3(
								uiSystemView.originPos.x,
								(int)(uiSystemView.minBoundY - (uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2),
								uiSystemView.originPos.z);
							break;

						default:
							break;
					}
				}
			}
			else
			{
				// Non-slide views rest at their origin and start from the pop scale and zero
				// alpha, ready for PopIn and FadeIn.
				if (uiSystemView.isPop)
				{
					uiSystemView.myRectTransform.localScale = PopOutValue();
				}

				if (uiSystemView.isFade)
				{
					uiSystemView.myGroup.alpha = 0;
				}

				uiSystemView.myRectTransform.anchoredPosition3D = uiSystemView.originPos;
			}
		}

		/// <summary>
		/// This function will set the label to its outside position
		/// </summary>
		/// <returns>The value for going to outside position</returns>
		public Vector2 GoToOutsidePosition()
		{
			// The result is a Vector2, so the z of each Vector3 below is dropped.
			Vector2 value = Vector2.zero;

			if (uiSystemView.isSlide)
			{
				if (uiSystemView.isCustom)
				{
					value = uiSystemView.customPos;
				}
				else
				{
					switch (uiSystemView.transitionSlideOut)
					{
						case SlideOutDirection.LEFT:
							value = new Vector3(
							(int)(uiSystemView.minBoundX - (uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2),
							uiSystemView.originPos.y,
							uiSystemView.originPos.z);
							break;

						case SlideOutDirection.RIGHT:
							value = new Vector3(
								(int)(uiSystemView.maxBoundX + ((uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2)),
								uiSystemView.originPos.y,
								uiSystemView.originPos.z);
							break;

						case SlideOutDirection.TOP:
							value = new Vector3(
								uiSystemView.originPos.x,
								(int)(uiSystemView.maxBoundY + (uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2),
								uiSystemView.originPos.z);
							break;

						case SlideOutDirection.BOTTOM:
							value = new Vector3(
							uiSystemView.originPos.x,
							(int)(uiSystemView.minBoundY - (uiSystemView.myRectTransform.rect.height * uiSystemView.myCanvasRectTransform.localScale.y) / 2),
							uiSystemView.originPos.z);
							break;

						default:
							break;
					}
				}
			}
			else
			{
				// Without slide, the outside position is always off the left edge. OnComplete
				// moves hidden views there after an OUT.
				value = new Vector3(
							(int)(uiSystemView.minBoundX - (uiSystemView.myRectTransform.rect.width * uiSystemView.myCanvasRectTransform.localScale.x) / 2),
							uiSystemView.originPos.y,
							uiSystemView.originPos.z);
			}



			return value;
		}

		/// <summary>
		/// Returns the pop out value depends on the popdirection parameter.
		/// </summary>
		/// <returns>The pop out value.</returns>
		public Vector2 PopOutValue()
		{
			// Used as localScale, where z becomes 0. HORIZONTAL keeps the width and collapses the
			// height, VERTICAL does the reverse, CENTER collapses both, and REVERSE grows to 1.5.
			// An unlisted direction yields zero.
			Vector2 value = Vector2.zero;

			switch (uiSystemView.popDirection)
			{
				case PopDirection.HORIZONTAL:
					value = new Vector2(1, 0);
					break;

				case PopDirection.VERTICAL:
					value = new Vector2(0, 1);
					break;

				case PopDirection.CENTER:
					value = new Vector2(0, 0);
					break;

				case PopDirection.REVERSE:
					value = new Vector2(1.5f, 1.5f);
					break;

				default:
					break;
			}

			return value;
		}

		/// <summary>
		/// Sets the active of each view.
		/// </summary>
		/// <param name="_type">Type.</param>
		public void SetActive(TransitionType _type)
		{
			// Stored for OnComplete, which checks it when the last tween ends. Values other than
			// IN and OUT start nothing.
			transitionType = _type;

			if (transitionType == TransitionType.IN)
			{
				TransitionActive();
			}
			else if (transitionType == TransitionType.OUT)
			{
				TransitionDeactive();
			}
		}

		/// <summary>
		/// Transitions the active.
		/// </summary>
		void TransitionActive()
		{
			// The count must be set before any tween starts, since each tween's completion
			// decrements it.
			TotalTransitionCount();

			if (uiSystemView.isSlide)
			{
				SlideIn();
			}
			else
			{
				// SlideIn resets its own start state. The other effects need their start state set
				// here before their tweens begin.
				BackToStartingPosition();
			}

			if (uiSystemView.isFade)
			{
				FadeIn();
			}

			if (uiSystemView.isPop)
			{
				PopIn();
			}

			if (uiSystemView.isFlip)
			{
				FlipIn();
			}
		}

		/// <summary>
		/// Transitions the deactive.
		/// </summary>
		void TransitionDeactive()
		{
			TotalTransitionCount();

			if (uiSystemView.isSlide)
			{
				SlideOut();
			}

			if (uiSystemView.isFade)
			{
				FadeOut();
			}

			if (uiSystemView.isPop)
			{
				PopOut();
			}

			if (uiSystemView.isFlip)
			{
				FlipOut();
			}
		}

		/// <summary>
		/// Total the transition count.
		/// </summary>
		void TotalTransitionCount()
		{
			// One per enabled effect, so OnComplete's final work runs once, after the last tween.
			// With no effect enabled nothing tweens, and the view's OnComplete never fires.
			totalTransition = 0;

			if (uiSystemView.isSlide)
				totalTransition += 1;

			if (uiSystemView.isFade)
				totalTransition += 1;

			if (uiSystemView.isPop)
				totalTransition += 1;

			if (uiSystemView.isFlip)
				totalTransition += 1;
		}
		#endregion

		#region Slide Methods
		/// <summary>
		/// Slides the view into origin point.
		/// </summary>
		void SlideIn()
		{
			// Jumps to the off-screen start first, then tweens to originPos.
			BackToStartingPosition();

			LeanTween.move(uiSystemView.myRectTransform, uiSystemView.originPos, GetTransitionTime())
					.setEase(uiSystemView.movementType)
					.setDelay(uiSystemView.delayTime)
					.setOnComplete(OnComplete);
		}

		/// <summary>
		/// Slides the view outside viewing zone.
		/// </summary>
		void SlideOut()
		{
			Vector2 value = GoToOutsidePosition();

			LeanTween.move(uiSystemView.myRectTransform, value, GetTransitionTime())
					.setEase(uiSystemView.movementType)
					.setDelay(uiSystemView.delayTime)
					.setOnComplete(OnComplete);
		}
		#endregion

		#region Fade Methods
		/// <summary>
		/// Fades the view into 100%.
		/// </summary>
		void FadeIn()
		{
			// Alpha is applied to the CanvasGroup through SetAlpha.
			LeanTween.value(
							gameObject,
							SetAlpha,
							0f,
							1f,
							GetTransitionTime())
							.setEase(uiSystemView.movementType)
							.setDelay(uiSystemView.delayTime)
							.setOnComplete(OnComplete);
		}

		/// <summary>
		/// Fades the view into 0%.
		/// </summary>
		void FadeOut()
		{
			LeanTween.value(
							gameObject,
							SetAlpha,
							1f,
							0f,
							GetTransitionTime())
							.setEase(uiSystemView.movementType)
							.setDelay(uiSystemView.delayTime)
							.setOnComplete(OnComplete);
		}
		#endregion

		#region Pop Methods
		/// <summary>
		/// Pops the view into its origin scale.
		/// Uses vector(1,1)
		/// </summary>
		void PopIn()
		{
			LeanTween.scale(gameObject, new Vector2(1, 1), GetTransitionTime())
							.setEase(uiSystemView.movementType)
							.setDelay(uiSystemView.delayTime)
							.setOnComplete(OnComplete);
		}

		/// <summary>
		/// Pops the view to a specific direction
		/// Default value return vector(0,0)
		/// </summary>
		void PopOut()
		{
			Vector2 value = PopOutValue();

			LeanTween.scale(gameObject, value, GetTransitionTime())
							.setEase(uiSystemView.movementType)
							.setDelay(uiSystemView.delayTime)
							.setOnComplete(OnComplete);
		}
		#endregion

		#region Flip Methods
		/// <summary>
		/// Flips the view into its origin rotation
		/// </summary>
		void FlipIn()
		{
			// A full turn around the y axis, so the view ends at the rotation it started with.
			LeanTween.rotateAround(gameObject, Vector3.up, 360f, GetTransitionTime())
							.setEase(uiSystemView.movementType)
							.setDelay(uiSystemView.delayTime)
							.setOnComplete(OnComplete);
		}

		/// <summary>
		/// Flips the view 360 degrees
		/// </summary>
		void FlipOut()
		{
			LeanTween.rotateAround(gameObject, Vector3.up, 360f, GetTransitionTime())
							.setEase(uiSystemView.movementType)
							.setDelay(uiSystemView.delayTime)
							.setOnComplete(OnComplete);
		}
		#endregion

		#region Invoke Methods
		/// <summary>
		/// Will be called after all the transition/animation is complete
		/// </summary>
		void OnComplete()
		{
			totalTransition--;

			if (totalTransition == 0)
			{
				if (transitionType == TransitionType.OUT)
				{
					if (!uiSystemView.isSlide)
					{
						// Fade, pop and flip leave the view in place, so after an OUT it is moved
						// off-screen here.
						GetComponent<RectTransform>().anchoredPosition3D = GoToOutsidePosition();
					}
				}

				if (uiSystemView.OnComplete != null)
				{
					uiSystemView.OnComplete();
					// Cleared after the call, so each callback runs once. A handler assigned from
					// inside the callback is cleared by this line.
					uiSystemView.OnComplete = null;
				}
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// This handles the time for the tween to be processed
		/// </summary>
		/// <returns>The time of the tween, in seconds.</returns>
		float GetTransitionTime()
		{
			float time = 0;

			if (uiSystemView.transitionSpeed != 0)
			{
				// Speeds 1 to 11 map to 1.0 down to 0 seconds; the default of 6 gives 0.5 s. A
				// speed of 0 or above 11 gives 0 s, and a negative speed gives more than 1 s (-1
				// gives 1.2 s).
				if (uiSystemView.transitionSpeed <= 11)
				{
					time = (11 - uiSystemView.transitionSpeed) / 10f;
				}
			}

			return time;
		}

		/// <summary>
		/// Sets the alpha.
		/// </summary>
		/// <param name="_alpha">Alpha.</param>
		void SetAlpha(float _alpha)
		{
			uiSystemView.myGroup.alpha = _alpha;
		}
		#endregion
	}
}
