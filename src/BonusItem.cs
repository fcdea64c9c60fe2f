/*
 * Runs a tappable bonus pickup on the grid. Start registers it as a touch observer, logs an
 * analytics event, plays Spine animation "1" once and then loops "2", and after 0.2 seconds sends
 * a guide event if guide 2 is not finished. A touch on its own collider submits a mission with the
 * bonus value, raises a click event with the parent transform and destroys the object. OnDestroy
 * then unregisters it from input.
 */
using UnityEngine;
using System.Collections;
using Ixberex;
using DG.Tweening;
using Spine.Unity;
using HedgehogTeam.EasyTouch;

namespace SydaTia.Game
{
	public class BonusItem : MonoBehaviour, IInputObserver
	{
		[SerializeField] private SkeletonAnimation m_Anim;
		#region property
		/// <summary>
		/// Row and column start at -1, and OnRecycle puts them back to -1.
		/// </summary>
		private int m_Col = -1;
		public int Col
		{
			get
			{
				return m_Col;
			}
			set
			{
				m_Col = value;
			}
		}

		private int m_Row = -1;
		public int Row
		{
			get
			{
				return m_Row;
			}
			set
			{
				m_Row = value;
			}
		}

		#endregion

		#region mono func
		private void Start(){
			TSingleton<InputMgr>.S.AddTouchObserver (this);
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("GameRedpackGet");
			SpineHelper.PlayAnim (m_Anim, "1",false, () => {
				SpineHelper.PlayAnim (m_Anim, "2",true);
			});
			StartCoroutine (ShowGuide ());
		}

		/// <summary>
		/// The 0.2 second wait runs before the guide check; the event passes this object's world
		/// position.
		/// </summary>
		IEnumerator ShowGuide(){
			yield return new WaitForSeconds (0.2f);
			var isClassicModeGuideFinished = TMonoSingleton<GuideMgr>.S.IsGuideFinish (2);
			if (!isClassicModeGuideFinished) {
				Ixberex.TSingleton<Ixberex.EventSystem>.S.Send (EventID.OnStartClassicModeGameRedpackGuide, this.transform.position);
			}
		}

		private void OnDestroy(){
			TSingleton<InputMgr>.S.RemoveTouchObserver (this);
		}

		private void Update () {

		}

	    #endregion

	    #region	public func
		public void SetScale(float s){
			transform.localScale = Vector3.one * s;
		}

		public void SetRowCol(int row, int col){
			m_Row = row;
			m_Col = col;
		}

		public void OnRecycle(){
			m_Row = -1;
			m_Col = -1;
		}

		#endregion
		#region input obs func
		public void On_TouchStart (Gesture gesture)
		{
			// Touches over the GUI or a UI element are dropped before the raycast.
			if (gesture.isOverGui || gesture.IsOverUIElement ()) {
				return;
			}
			// A zero-direction raycast at the touch's world point picks the collider under the
			// finger; only a hit on this transform counts.
			var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(gesture.position) , Vector2.zero);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				var value = TSingleton<BonusMgr>.S.GetRandomBonusValue();
				// The value is turned into hundredths, truncated and floored at 1: 1.234 gives
				// 123, and 0.004 gives 0, which becomes 1.
				int intValue = (int)(value * 100);
				if(intValue < 1){
					intValue = 1;
				}
				string id = string.Format("day{0}_single", TSingleton<BonusMgr>.S.GetDayId());
				// The id depends on the day id, except when the value equals exactly 8.8f, which
				// switches it to "first_bonus".
				if(value == 8.8f){
					id = "first_bonus";
				}

				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("GameRedpackOpen");

				TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddGameBonusCount();

				TSingleton<CreditServerMgr>.S.MissionSubmit(id, intValue, 0, 1, true);

				TSingleton<EventSystem>.S.Send(EventID.OnBonusItemClicked, this.transform.parent);
				GameObject.Destroy(this.gameObject);
			}
		}
		public void On_TouchDown (Gesture gesture)
		{
		}

		public void On_TouchUp (Gesture gesture)
		{
		}

		public void On_Swipe (Gesture gesture)
		{
		}

		public void On_Drag (Gesture gesture, bool isTouchStartFromUI)
		{
		}

		public void On_LongTap (Gesture gesture)
		{
		}
		#endregion
	}
}
