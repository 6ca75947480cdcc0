/*
 * Builds and tracks the isometric block views for one tile, and counts how many blocks of each id
 * are still needed on each height level. BuildAllBlocksForTile first clears the previous build and
 * creates one row object per height. It then seeds a zero counter per (block id, height) pair and
 * walks the grid through GridItOut, which calls BuildBlock on each occupied cell in draw order.
 * Each block that is not already recorded in the tile state adds one to its counter.
 * ReduceRequirementOfType counts down, and IsCompletedBlock and CheckForCompletedRequirements
 * report pairs at zero. Every reset, whether from a rebuild or Show(false), also clears the
 * BlockClicked and BlockPointerDown subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;
using UnityEngine;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using ColorGarden;

namespace Assets.Scripts
{
    /// <summary>
    /// Blocks and _requirements describe only the most recent build; both are replaced by the next
    /// BuildAllBlocksForTile.
    /// </summary>
    public class BlockManager : MonoSingleton<BlockManager>
    {
        //==============================================================================================
        // Serialized Fields 
        [Header("World")]
        [SerializeField]
        private Vector2Int _worldTileSize = new Vector2Int(128, 128);
        [SerializeField]
        private Vector2Int _tileSize = new Vector2Int(128, 128);
        [SerializeField]
        private DragLocker _dragLocker;
        [SerializeField]
        private Sprite _emptyTile;
        [SerializeField]
        private Sprite _empty2x2Tile;
        [SerializeField]
        private RectTransform _blockContainer;
        [SerializeField]
        private RectTransform _blockHighlightContainer;
        [SerializeField]
        private TileBlockView _blockPrefab;
        [SerializeField]
        private BlocksLib _newFormatBlocks; // New format
        //==============================================================================================
        public List<TileBlockView> Blocks { get; } = new List<TileBlockView>();
        /// <summary>
        /// One transform per height level, indexed by y; each block view is parented to the row for
        /// its y, so toggling a row shows or hides that whole level.
        /// </summary>
        private List<Transform> _rows = new List<Transform>();
        //==============================================================================================
        // Reqiurements
        private Dictionary<Tuple<int, int>, int> _requirements; // key: tuple of block id and height, value: count required
        //==============================================================================================
        // Events triggers
        public event Action<DraggbleObject> BlockClicked;
        public event Action<DraggbleObject> BlockPointerDown;
        /// <summary>
        /// Raised after every view exists and the drag locker is sized; BlockClicked and
        /// BlockPointerDown handlers attached before the build are already gone by then.
        /// </summary>
        public event Action LevelLoaded;
        /// <summary>
        /// Read straight from the serialized library; every id lookup in this class is a linear
        /// search of this list.
        /// </summary>
        public List<BlockData> BlocksMetadata { get { return _newFormatBlocks.BlockList; } }
        public Sprite EmptyTile { get { return _emptyTile; } }
        public Sprite Empty2x2Tile { get { return _empty2x2Tile; } }
        //==============================================================================================
        // Public methods
        public void Show(bool show)
        {
            // Hiding also destroys rows and block views, so showing again needs a new
            // BuildAllBlocksForTile.
            _blockContainer.gameObject.SetActive(show);
            if (!show)
            {
                ResetBlocks();
            }
        }
        
        public BlockData GetBlockData(int id)
        {
            // Null when no entry has the id; TileManager relies on that null to decide whether a
            // cell holds a known block.
            return BlocksMetadata.FirstOrDefault(block => block.Id == id);
        }

        public void BuildAllBlocksForTile(TileMapData tileData, TileState tileState)
        {
            ResetBlocks();

            for (int i = 0; i < tileData.Height; i++)
            {
                GameObject row = new GameObject(i == tileData.Height - 1 ? "Decorations" : $"Row {i + 1}");
                row.transform.SetParent(_blockContainer, false);
                // A level starts visible only up to the completed height; for example, with Height
                // 4 and CompletedHight 1, rows 0 and 1 are active and rows 2 and 3 are hidden.
                row.SetActive(i <= tileState.CompletedHight);
                _rows.Add(row.transform);
            }

            // Every (id, height) pair starts at 0, so a pair whose blocks are all prefilled counts
            // as completed straight away.
            _requirements = new Dictionary<Tuple<int, int>, int>();
            Dictionary<Tuple<int, int>, int> idByIndexListForText = new Dictionary<Tuple<int, int>, int>();
            
            for (int y = 0; y < tileData.Height; y++)
            {
                List<IGrouping<int, BlockData>> blockDataSeq = tileData.GetTileBlocksOrdered(y);
                for(int i = 0; i < blockDataSeq.Count; i++)
                {
                    // The value is the group's position in GetTileBlocksOrdered for that height,
                    // later handed to each block's Init; Add throws if one id forms two groups at
                    // the same height.
                    idByIndexListForText.Add(Tuple.Create(blockDataSeq[i].Key, y), i);
                    _requirements.Add(Tuple.Create(blockDataSeq[i].Key, y), 0);
                }
            }

            //calculate a grid with the size of tileData
            //render only the spaces which have a block in them
            GridItOut(tileData, (Vector3Int coord) =>
            {
                // Views are appended under their row in visit order, and later UI siblings render
                // on top, so this order sets the overlap.
                BuildBlock(coord, tileData, tileState, idByIndexListForText);
            });

            // Must follow the grid pass, because the lock area is sized from the complete Blocks
            // list.
            TryToAddDragLocker(Blocks, _tileSize);

            if (LevelLoaded != null)
            {
                LevelLoaded.Invoke();
            }
        }

        /// <summary>
        /// Within each level, cells are visited one diagonal at a time, and X − Z is constant along
        /// each diagonal. GetBlockPosition puts every cell of a diagonal at the same screen height,
        /// so the diagonals run from the back of the tile to the front.
        /// </summary>
        public void GridItOut(TileMapData tileData, Action<Vector3Int> drawBlockAction)
        {
            // go through each row in the map
            for (int currentHight = 0; currentHight < tileData.Height; currentHight++)
            {
                //start in the top corner (X = 0), and move to the right side, until moving right requires 
                //incrementing Z as well, which no longer exist (1 of the 2 axis is at the end of his space)
                for(int sumXZ = 0; sumXZ < tileData.Width + tileData.Depth - 1; sumXZ++)
                {
                    //blockBuildSequence is the order we should go over the specific coords (as a group)
                    //find all the coordinates of blocks that have the same sum X + Z
                    List<Vector3Int> blockBuildSequence = new List<Vector3Int>();
                    //This describes how he should add the Z once he goes over the last X
                    int X = (sumXZ < tileData.Width ? (tileData.Width - 1) - sumXZ : 0);
                    // For a grid 3 wide and 2 deep, the four passes start at (2,0), (1,0), (0,0)
                    // and (0,1) and yield {(2,0)}, {(1,0),(2,1)}, {(0,0),(1,1)} and {(0,1)}, which
                    // covers all six cells once.
                    int Z = (sumXZ < tileData.Width ? 0 : sumXZ - (tileData.Width - 1));

                    // The start cell is always inside the grid, since sumXZ never exceeds Width +
                    // Depth − 2, so do-while can add it before the bounds check.
                    do
                    {
                        blockBuildSequence.Add(new Vector3Int(X, currentHight, Z));
                        ++X;
                        ++Z;
                    } while (X < tileData.Width && Z < tileData.Depth); // stop when we break from the current row or depth

                    //Atempt to build all 2x2 blocks from list, then the 1x1 block
                    BuildLoopBySize(tileData, blockBuildSequence, BlockSizeType.TwoByTwo, drawBlockAction);
                    // Every 2x2 block on a diagonal is emitted before any 1x1 block, so 1x1 views
                    // are drawn over 2x2 views on that diagonal.
                    BuildLoopBySize(tileData, blockBuildSequence, BlockSizeType.OneByOne, drawBlockAction);
                }
            }
        }

        private void BuildLoopBySize(TileMapData tileData, List<Vector3Int> blockBuildSequence, BlockSizeType sizeType, Action<Vector3Int> drawBlockAction)
        {
            foreach (Vector3Int coord in blockBuildSequence)
            {
                BlockPlacementData block = tileData._blocks[coord.x, coord.y, coord.z];
                // Id 0 marks an empty cell.
                if(block.Id == 0)
                {
                    continue;
                }

                BlockData blockData = _newFormatBlocks.BlockList.FirstOrDefault(b => b.Id == block.Id);
                if (blockData == null)
                {
                    Debug.LogError("Could not find block " + block.Id);
                    // An unknown id is logged and then judged by block 1's data, the same fallback
                    // BuildBlock uses, so both agree on which pass draws it.
                    blockData = _newFormatBlocks.BlockList.FirstOrDefault(b => b.Id == 1);
                }

                if (blockData.Size != sizeType)
                {
                    continue;
                }

                //draw the block
                drawBlockAction(coord);
            }
        }

        private void BuildBlock(Vector3Int coord, TileMapData tileData, TileState tileState, 
            Dictionary<Tuple<int, int>, int> idByIndexListForText)
        {
            BlockPlacementData block = tileData._blocks[coord.x, coord.y, coord.z];
            if (block.Id == 0)
            {
                return;
            }

            BlockData blockData = _newFormatBlocks.BlockList.FirstOrDefault(b => b.Id == block.Id);

            if (blockData == null)
            {
                Debug.LogError("Could not find block of " + block.Id);
                blockData = _newFormatBlocks.BlockList.FirstOrDefault(b => b.Id == 1);
            }

            // _rows already holds an entry for every height, because the rows were created before
            // GridItOut ran.
            Transform parent = _rows[coord.y];
            TileBlockView blockView = Instantiate(_blockPrefab, parent.transform);
            blockView.Coord = coord;
            
            bool isPrefill = false;
            // A cell already recorded in the tile state is prefilled, which means it is placed and
            // does not count toward requirements.
            if (tileState != null && tileState.ContainsBlock(blockView.Coord))
            {
                isPrefill = true;
            }

            //the top two rows are 'side effects', and not decorations, so these blocks should be active from the get go
            if (coord.y >= 2)
            {
                // Levels 2 and above start active only when prefilled, while levels 0 and 1 keep
                // the prefab's active state.
                blockView.IsActive = isPrefill;
            }
            // Produces names such as "Block:[2,0,1]".
            blockView.name = string.Format("{0}:[{1},{2},{3}]", "Block", coord.x, coord.y, coord.z);
            
            // An unplaced block sits at its base position without placement offsets, and a 2x2
            // block is moved another 128 units left. A prefilled block is drawn at its final,
            // offset position.
            Vector3 blockPos = GetBlockPosition(tileData, blockView.Coord, !isPrefill);
            if (!isPrefill)
            {
                if (blockData.Size == BlockSizeType.TwoByTwo)
                {
                    blockPos.x -= 128;
                }
            }
                       
            Sprite graphic = GetBlockGraphic(blockData, block);
            if (!isPrefill)
            {
                // Unplaced blocks also store their final, offset position through
                // SetColorPosition.
                blockView.SetColorPosition(GetBlockPosition(tileData, blockView.Coord));
            }

            //Block Data was already inserted
            blockView.Init(idByIndexListForText[Tuple.Create(blockData.Id, coord.y)], blockPos, blockData, graphic, isPrefill);

            // These subscriptions are removed in ResetBlocks before the views are destroyed.
            blockView.Clicked += OnClicked;
            blockView.PointerDown += OnPointerDown;
            Blocks.Add(blockView);

            if (!isPrefill)
            {
                // For example, if id 5 is placed three times at height 2 and one of those cells is
                // prefilled, pair (5,2) ends at 2.
                _requirements[Tuple.Create(blockData.Id, coord.y)]++;
            }
        }
        
        private void ResetBlocks()
        {
            //Force unsubscription of all events to ensure no handlers are working
            foreach (TileBlockView block in Blocks)
            {
                block.Clicked -= OnClicked;
                block.PointerDown -= OnPointerDown;
            }

            //Destory GameObjects and clear Block list
            foreach (Transform row in _rows)
            {
                // Destroying a row also destroys the block views parented to it.
                Destroy(row.gameObject);
            }

            Blocks.Clear();
            _rows.Clear();

            // Clear Referecnes
            ClearTileListeners();
        }

        /// <summary>
        /// The screen position uses half-steps of 128 across and 74 or 148 up. For Width 3 and
        /// coordinate (1,2,0) with offsets ignored, x = −(3−1−1)·128 + 0 = −128 and y = 1·74 − 0 +
        /// 2·148 = 370.
        /// </summary>
        public Vector3 GetBlockPosition(TileMapData tileData, Vector3Int blockCoordinates, bool ignoreOffset = false)
        {
            float xInitial = 0;
            float yInitial = 0;

            // The placement is read only for its XOffset and YOffset.
            BlockPlacementData block = tileData._blocks[blockCoordinates.x, blockCoordinates.y, blockCoordinates.z];

            float x = xInitial - (tileData.Width - 1 - blockCoordinates.x) * 
                256 / 2.0f + blockCoordinates.z * 
                256 / 2.0f + 
                (ignoreOffset ? 0 : block.XOffset);

            yInitial += blockCoordinates.x * 296 / 4.0f;
            yInitial -= blockCoordinates.z * 296 / 4.0f;
            yInitial += blockCoordinates.y * 296 / 2.0f;
            yInitial += (ignoreOffset ? 0 : block.YOffset);

            return new Vector3(x, yInitial, 0f);
        }

        public Sprite GetBlockGraphic(BlockData blockData, BlockPlacementData blockPlacement)
        {
            if (blockData.ImageFileNamesJSON.Count == 0)
            {
                Debug.LogError("Block does not have a graphic " + blockData.Id);
                return null;
            }

            // Variation is nullable, and a null or out-of-range value falls back to a random
            // sprite; with 3 images, Variation 2 picks sprite 2, while Variation 3 picks at
            // random.
            if (blockPlacement.Variation != null && blockData.ImageFileNamesJSON.Count > blockPlacement.Variation)
            {
                return blockData.GetSpriteAt((int)blockPlacement.Variation);
            }
            else
            {
                return blockData.GetRandomSprite();
            }
        }

        private void TryToAddDragLocker(List<TileBlockView> tiles, Vector2Int tileSize)
        {
            if (_dragLocker != null)
            {
                _dragLocker.calculateSizeOfLockArea(tiles, tileSize);
            }
        }

        /// <summary>
        /// Returns false both while blocks remain and when the pair was not created by the last
        /// build.
        /// </summary>
        public bool IsCompletedBlock(int blockId, int height)
        {
            foreach (KeyValuePair<Tuple<int, int>, int> curr in _requirements)
            {
                if ((curr.Key.Item1 == blockId) && (curr.Key.Item2 == height) && (curr.Value == 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Includes pairs that were zero from the start because all their blocks were prefilled.
        /// </summary>
        public List<Tuple<int, int>> CheckForCompletedRequirements()
        {
            List<Tuple<int, int>> completedRequirements = new List<Tuple<int, int>>();

            foreach (KeyValuePair<Tuple<int, int>, int> curr in _requirements)
            {
                if (curr.Value == 0)
                {
                    completedRequirements.Add(new Tuple<int, int>(curr.Key.Item1, curr.Key.Item2));
                }
            }

            return completedRequirements;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a pair that is not in the current build; a count already
        /// at 0 goes to −1 and returns false.
        /// </summary>
        public bool ReduceRequirementOfType(int blockId, int yCoord)
        {
            _requirements[Tuple.Create(blockId, yCoord)]--;

            return _requirements[Tuple.Create(blockId, yCoord)] == 0;
        }

        //==============================================================================================
        // Private methods

        private void OnPointerDown(DraggbleObject block)
        {
            // Presses are ignored while the view is panned or pinched, so a drag gesture is not
            // reported as a block press.
            if (Panner.IsPanning || PinchZoom.IsPinching)
            {
                return;
            }

            AnimationUtils.SafeInvoke(BlockPointerDown, block);
        }

        private void OnClicked(DraggbleObject block)
        {
            if (Panner.IsPanning || PinchZoom.IsPinching)
            {
                return;
            }

            AnimationUtils.SafeInvoke(BlockClicked, block);
        }

        public void HighlightTilesByType(int id)
        {
            foreach (TileBlockView block in Blocks)
            {
                bool isMatch = block.Id == id;

                // Clears the highlight on every non-matching view as well as setting it on
                // matching ones.
                block.SetHighlight(isMatch);
            }
        }

        public void ActivateTilesByType(int id)
        {
            foreach (TileBlockView block in Blocks)
            {
                // Only views at decoration level 2 or higher change; they stay active if they
                // match the id or are already colored.
                if (block.DecorationLevel >= 2)
                    block.IsActive = (block.Id == id || block.IsColored);
            }
        }

        public void DisplayAllRows()
        {
            foreach (Transform item in _rows)
            {
                item.gameObject.SetActive(true);
            }
        }

        public void SetRowVisibility(int rowIndex, bool isVisible)
        {
            //to void Null refenrece in the tutorial clip in demo levels that have less amount of rows
            Debug.Log("SetRowVisibility + " + rowIndex);
            // Indices past the last row are ignored.
            if (_rows.Count - 1 < rowIndex)
            {
                return;
            }
            _rows[rowIndex].gameObject.SetActive(isVisible);
        }

        public void DisplaySingleRow(int rowIndex)
        {
            Debug.Log("DisplaySingleRow + " + rowIndex);
            for (int i = 0; i < _rows.Count; i++)
            {
                // Every other row is hidden, including when rowIndex matches no row.
                _rows[i].gameObject.SetActive(i == rowIndex);
            }
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
            // Outside handlers are dropped when the singleton is destroyed.
            ClearTileListeners();
        }
        
        private void ClearTileListeners()
        {
            BlockClicked = null;
            BlockPointerDown = null;
        }

        public List<TileBlockView> GetHighlightedTiles()
        {
            // Returns a new list on every call.
            return Blocks.FindAll(c => c.IsHighlighted);
        }
    }
}
