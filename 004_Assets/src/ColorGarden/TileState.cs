/*
 * Persisted state of one map tile: map, 2D position, completed height, stars, spending, drawn 3D
 * cells and decoration cells. Cells are matched by comparing all three components, so each lookup
 * scans a list. When drawn blocks are compared with decorations, only the layer at
 * DecorationLevelHeight counts. TilesPersistency keys a tile by ToString, while GetTileStateKey
 * also appends the drawn block count.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

#endregion

namespace ColorGarden
{
    [JsonObject]
    public class TileState
    {
        private const int DecorationLevelHeight = 2;

        public string MapId;
        public Coords2D Coords;
        public int CompletedHight;
        public bool DidShare;
        public int EarnedStars;
        public int StarsHarvestingAmount;
        public bool IsBoughtByEnergy;
        public List<Coords3D> BlocksAlreadyDrawn;
        public List<Coords3D> Decorations;
        public double SumDecorationsCost;
        public double CoinsSpent;


        public TileState()
        {
            BlocksAlreadyDrawn = new List<Coords3D>();
            Decorations = new List<Coords3D>();
        }

        /// <summary>
        /// Coords must be set. The result is MapId,x,y,count, so it changes as blocks are drawn.
        /// For example, map A at (3,4) with 5 blocks gives A,3,4,5, and a null list gives
        /// A,3,4,EMPTY.
        /// </summary>
        public string GetTileStateKey()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(MapId);
            sb.Append(',');

            sb.Append(Coords.x);
            sb.Append(',');

            sb.Append(Coords.y);
            sb.Append(',');

            sb.Append(BlocksAlreadyDrawn == null ? "EMPTY" : BlocksAlreadyDrawn.Count.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// TilesPersistency uses this short form as the dictionary key.
        /// </summary>
        public override string ToString()
        {
            return $"{MapId},{Coords.x},{Coords.y}";
        }

        /// <summary>
        /// A whole float such as 3f prints as 3, so placement (3,4) on map A gives A,3,4, the same
        /// text ToString gives for that tile.
        /// </summary>
        public static string ToStringKey(string map, Vector2 placement)
        {
            return $"{map},{placement.x},{placement.y}";
        }

        /// <summary>
        /// AddBlock appends without checking, so the same cell may appear more than once; this
        /// check only asks whether any copy exists.
        /// </summary>
        public bool ContainsBlock(Vector3Int coords)
        {
            return BlocksAlreadyDrawn.FirstOrDefault(at => at.x == coords.x && at.y == coords.y && at.z == coords.z) != null;
        }

        public void AddBlock(Vector3Int coords)
        {
            BlocksAlreadyDrawn.Add(
                new Coords3D
                {
                    x = coords.x,
                    y = coords.y,
                    z = coords.z
                });
        }

        public void AddDecoration(Vector3Int coords)
        {
            var newDecoration = new Coords3D
            {
                x = coords.x,
                y = coords.y,
                z = coords.z
            };

            // An existing cell is skipped, so each decoration cell is listed once.
            var contains = Decorations.FirstOrDefault(d => d.x == newDecoration.x && d.y == newDecoration.y && d.z == newDecoration.z) != null;

            if (contains)
            {
                return;
            }
            
            Decorations.Add(newDecoration);
        }

        /// <summary>
        /// Count times unit cost. For example, 4 decorations at 2.5 give 10.
        /// </summary>
        public void CalculateSumDecorationsCost(double decorationCost)
        {
            SumDecorationsCost = Decorations.Count * decorationCost;
        }

        /// <summary>
        /// Uses exact equality, so a height above tileLevels also reads as not completed.
        /// </summary>
        public bool AllLevelsCompleted(int tileLevels) => CompletedHight == tileLevels;

        /// <summary>
        /// Returns the drawn blocks on the decoration layer whose cell also holds a decoration.
        /// </summary>
        public List<Coords3D> GetDecorationsAlreadyDrawn()
        {
            List<Coords3D> alreadyDrawn = new List<Coords3D>();

            foreach (Coords3D block in BlocksAlreadyDrawn.Where(b => b.y == DecorationLevelHeight))
            {
                if (Decorations.FirstOrDefault(d => d.x == block.x && d.y == block.y && d.z == block.z) != null)
                {
                    alreadyDrawn.Add(block);
                }
            }

            return alreadyDrawn;
        }
        
        public List<Coords3D> GetNecessaryDecorations()
        {
            // With no drawn blocks, every decoration is still needed, and the stored list itself
            // is returned rather than a copy.
            if (BlocksAlreadyDrawn == null || BlocksAlreadyDrawn.Count == 0)
            {
                return Decorations;
            }

            List<Coords3D> necessaryDecorations = new List<Coords3D>();
            
            foreach (Coords3D decoration in Decorations)
            {
                // A decoration whose y is not DecorationLevelHeight can never match this filter,
                // so it is always listed.
                if (BlocksAlreadyDrawn.Where(b => b.y == DecorationLevelHeight)
                        .FirstOrDefault(b => b.x == decoration.x && b.y == decoration.y && b.z == decoration.z) == null)
                {
                    necessaryDecorations.Add(decoration);
                }
            }

            return necessaryDecorations;
        }
    }
}
