/*
 * Shows one draggable piece and passes pointer input to the game progress manager. Init lays out a
 * 5x5 grid of hidden cell views under m_GridItemRoot. SetItem must attach the CubeItem before any
 * pointer event, because every handler reads it. Pressing selects the piece and lifts it under the
 * finger, dragging moves it and reports the touch point, and releasing deselects it. DoOnPointerUp
 * puts it back at its start position and resting scale. All input is ignored once the game is over
 * or finished.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SydaTia.Game
{
    public class CubeItemView : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IDragHandler
    {
        [SerializeField]
        private Vector3 m_StartPos;

        [SerializeField] 
        private float m_Interval;
        
        [SerializeField]
        private float m_ItemSize;

        [SerializeField] 
        private float m_Scale;
        
        [SerializeField]
        private Transform m_GridItemRoot;

        [SerializeField]
        private CubeGridItemView[,] m_GridItems;

        [SerializeField] 
        private SpriteRenderer m_BombSprite;
        
        private CubeItem m_Item;

        #region property
        public CubeGridItemView[,] GridItems
        {
            get => m_GridItems;
            set => m_GridItems = value;
        }

        /// <summary>
        /// Grid的父节点
        /// </summary>
        public Transform GridItemRoot
        {
            get => m_GridItemRoot;
            set => m_GridItemRoot = value;
        }

        public SpriteRenderer BombSprite
        {
            get => m_BombSprite;
            set => m_BombSprite = value;
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The resting position is captured here and DoOnPointerUp returns the view to it, so
            // Init must run after the view is placed.
            m_StartPos = transform.position;
            // Cells are indexed [row, column].
            m_GridItems = new CubeGridItemView[5,5];
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    var go = Object.Instantiate(
                        TMonoSingleton<CubeGameAssetLoaderMgr>.S.cubeItemLoader.m_LoadHandler.Result
                        ,m_GridItemRoot,false);
                    // Column j moves right and row i moves down by one cell pitch. With a size of
                    // 1 and an interval of 0.1, cell [1,2] sits at local (2.2, -1.1).
                    go.transform.localPosition = new Vector3((m_ItemSize + m_Interval) * j,-(m_ItemSize + m_Interval) * i,0);
                    var gridItemView = go.GetComponent<CubeGridItemView>();
                    // Every cell starts with no sprite type and is hidden.
                    gridItemView.SetSprite(GridItemType.None);
                    gridItemView.Hide();
                    m_GridItems[i, j] = gridItemView;
                }
            }
        }

        public void SetItem(CubeItem item)
        {
            m_Item = item;
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (TMonoSingleton<CubeGameProgressMgr>.S.GameOver || TMonoSingleton<CubeGameProgressMgr>.S.GameFinish)
            {
                return;
            }
            // A piece that cannot be placed does not follow the finger.
            if (m_Item.CanPut == false)
            {
                return;
            }
            
            var touch =  Camera.main.ScreenToWorldPoint(eventData.position);
            touch.z = 0;
            // The piece is drawn 3 units above the finger so it stays visible, but OnDragging
            // receives the raw touch point without that offset.
            transform.position = touch + Vector3.up *3;
            m_Item.OnDragging(touch);
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (TMonoSingleton<CubeGameProgressMgr>.S.GameOver || TMonoSingleton<CubeGameProgressMgr>.S.GameFinish)
            {
                return;
            }
            
            TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
            
            Log.i($"poniter down {name}/{eventData.position}");
            // A piece that cannot be placed opens PuzzlePopupPanel with its index instead of being
            // picked up.
            if (m_Item.CanPut == false)
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.PuzzlePopupPanel,m_Item.Index);
                return;
            }
            var touch = Camera.main.ScreenToWorldPoint(eventData.position);
            touch.z = 0;
            transform.position = touch + Vector3.up * 3;
            // The piece is full size while held, and DoOnPointerUp shrinks it back to m_Scale when
            // it comes to rest.
            transform.localScale = Vector3.one;
            TMonoSingleton<CubeGameProgressMgr>.S.OnCubeItemSelected(m_Item);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (TMonoSingleton<CubeGameProgressMgr>.S.GameOver || TMonoSingleton<CubeGameProgressMgr>.S.GameFinish)
            {
                return;
            }
            
            // Release is ignored for pieces that cannot be placed, matching OnPointerDown, which
            // never selected them.
            if (m_Item.CanPut == false)
            {
                return;
            }
            Log.i($"poniter up {name}/{eventData.position}");
            // Deselection goes to the progress manager; this handler does not move the view back,
            // which DoOnPointerUp does.
            TMonoSingleton<CubeGameProgressMgr>.S.OnCubeItemUnSelected(m_Item);
        }

        public void DoOnPointerUp()
        {
            transform.position = m_StartPos;
            transform.localScale = Vector3.one * m_Scale;
        }

        public void HideAll()
        {
            // m_GridItems exists only after Init has built it.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    m_GridItems[i, j].Hide();
                }
            }
        }
    }
}
