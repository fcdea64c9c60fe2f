/*
 * Runs a pooled grid tile that shows one of five colour child objects by type. It moves with
 * DOTween to a prepared target, plays scale pulse hints, and is killed back into the pool. Call
 * Init after taking a tile from the pool so the flags reset and the child is chosen. A move needs
 * PrepareMoveTarget and then StartMoveToTarget.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
	public class ClassicGridItem : GridItem
	{
		# region property
		public GameObject blueObj;
		public GameObject redObj;
		public GameObject pinkObj;
		public GameObject purpleObj;
		public GameObject yellowObj;
		public bool isChecked;
		public bool isMatched;

		public bool isContainBonus;
		private Vector2 m_MoveTarget = Vector2.zero;
		private bool m_IsMoving;
		private bool m_MoveTargetPrepared;
		private float m_MoveDuration;
		private float m_MoveSpeed;
		private bool m_IsDead;
		private GameObject m_ChildObj;

		public float MoveDuration
		{
			get
			{
				return m_MoveDuration;
			}
			set
			{
				m_MoveDuration = value;
			}
		}
		#endregion
		public ClassicGridItem(int x, int y, GridItemType itemType)
			:base (x, y, itemType)
		{
		}
		#region logic
		/// <summary>
		/// Resets every flag and picks the child for the current type; ChangeType relies on that
		/// child being set.
		/// </summary>
		public void Init(){
			m_IsDead = false;
			m_IsMoving = false;
			m_MoveTargetPrepared = false;
			isChecked = false;
			isMatched = false;
			isContainBonus = false;

			m_ChildObj = GetChildObjByType(itemType);
		}

		/// <summary>
		/// Any bonus child is destroyed immediately so it is not recycled with the tile. A dead
		/// tile ignores later move calls, and its tweens are finished so none runs on in the pool.
		/// </summary>
		public void Kill(bool playSound = true){
			if (playSound) {
				TMonoSingleton<AudioMgr>.S.PlaySoundShoot ("clear_normal");
			}
			m_IsDead = true;
			transform.DOKill (true);
			var bonus = GetComponentInChildren<BonusItem> ();
			if (bonus != null)
				GameObject.DestroyImmediate (bonus.gameObject);

			// Recycling comes last, after the tweens are finished and the bonus is removed.
			TMonoSingleton<GameObjectPoolMgr>.S.Recycle (this.gameObject);
		}

		/// <summary>
		/// A dead tile ignores this; otherwise the target and speed are stored and the duration is
		/// computed before the move starts.
		/// </summary>
		public void PrepareMoveTarget(Vector2 moveTarget, float moveSpeed){
			if (m_IsDead) {
				return;
			}
			
			m_MoveTarget = moveTarget;
			m_MoveSpeed = moveSpeed;
			m_MoveTargetPrepared = true;
			CalculateMoveDuration ();
		}

		public void StartMoveToTarget(){
			if (m_IsDead) {
				return;
			}
			
			// The prepared flag is used up here, so a second call without a new PrepareMoveTarget
			// does nothing. m_IsMoving stays true until the tween's OnComplete clears it.
			if (m_MoveTargetPrepared) {
				m_IsMoving = true;
				m_MoveTargetPrepared = false;
				transform.DOMove (m_MoveTarget, m_MoveDuration).OnComplete (() => m_IsMoving = false);
			}
		}

		private void CalculateMoveDuration(){
			var distance = Vector2.Distance (new Vector2(this.transform.localPosition.x, this.transform.localPosition.y), m_MoveTarget);
			m_MoveDuration = distance / m_MoveSpeed;
			m_MoveDuration = 0.15f;
		}

		/// <summary>
		/// Scales to 1.1 over 0.2 seconds and back, looped 5 times, for about 2 seconds;
		/// ShowClearTipEffect loops twice, for about 0.8 seconds.
		/// </summary>
		public void ShowTipEffect(){
			var seq = DOTween.Sequence ();
			seq.Append (this.transform.DOScale (1.1f, 0.2f));
			seq.Append (this.transform.DOScale (1f, 0.2f));
			seq.SetLoops(5);
		}

		public void ShowClearTipEffect(){
			var seq = DOTween.Sequence ();
			seq.Append (this.transform.DOScale (1.1f, 0.2f));
			seq.Append (this.transform.DOScale (1f, 0.2f));
			seq.SetLoops(2);
		}

		#endregion

		#region public func
		/// <summary>
		/// Does nothing when the type is unchanged; otherwise it hides the old child and shows the
		/// one for the new type.
		/// </summary>
		public void ChangeType(GridItemType itemType, Sprite sprite){
			if (this.itemType == itemType)
				return;
			this.itemType = itemType;

			m_ChildObj.SetActive (false);
			m_ChildObj = GetChildObjByType(itemType);
			m_ChildObj.SetActive (true);
		}

		#endregion
		#region logic
		/// <summary>
		/// Green maps to pinkObj, and any type other than Blue, Yellow, Red or Green falls through
		/// to purpleObj.
		/// </summary>
		private GameObject GetChildObjByType(GridItemType type){
			GameObject outObj = null;

			if (type == GridItemType.Blue) {
				outObj = blueObj;
			} else if (type == GridItemType.Yellow) {
				outObj = yellowObj;
			} else if (type == GridItemType.Red) {
				outObj = redObj;
			} else if (type == GridItemType.Green) {
				outObj = pinkObj;
			} else {
				outObj = purpleObj;
			}
			return outObj;
		}
		#endregion
	}
}
