/*
 * Draws isometric tiles block by block into a RenderTexture with immediate-mode
 * Graphics.DrawTexture, then copies the pixels into a Texture2D and wraps it in a Sprite.
 * SetBlockContainer must be called first, because block ids index into its _blocks.
 * GenerateTileStateTexture greys out blocks the tile state does not contain and fills empty ground
 * cells with block 1. GenerateTileFullTexture draws every non-empty block without a material.
 * BeginTileRendering and EndTileRendering bracket each drawing pass by setting the render target
 * and a top-left pixel matrix.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace ColorGarden
{
    public static class TileMapDrawer
    {
        private static Game.BELBEREL_Engine.Scripts.Data.BlockContainerData _containerData;
        public static void SetBlockContainer(Game.BELBEREL_Engine.Scripts.Data.BlockContainerData containerData)
        {
            _containerData = containerData;
        }

        public static Sprite GenerateTileStateTexture(TileState tileState, TileMapData tileData, float scale = 1)
        {
            // The texture is sized with the scale, but drawing uses the unscaled dimensions from
            // the line below. The modelview scale set in BeginTileRendering shrinks the drawing to
            // fit, so at scale 0.5 a 1024-wide layout fills a 512-wide texture.
            Vector2Int dimensions = GetTilePixelDimensions(tileData, scale);

            // The 24 is the depth buffer's bit depth.
            RenderTexture rTex = new RenderTexture(dimensions.x, dimensions.y, 24);
            BeginTileRendering(rTex, dimensions, scale);
            DrawTileStateTexture(tileState, tileData, GetTilePixelDimensions(tileData, 1));
            EndTileRendering();

            Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGBA32, false, false);
            // ReadPixels copies from the active render target, so rTex is made active again before
            // reading.
            RenderTexture.active = rTex;
            tex.ReadPixels(new UnityEngine.Rect(0, 0, rTex.width, rTex.height), 0, 0);
            tex.Apply();
            RenderTexture.active = null;

            GameObject.Destroy(rTex);
            // The pivot is at the center, with 100 pixels per unit and a full-rect mesh.
            return Sprite.Create(tex, new UnityEngine.Rect(0, 0, rTex.width, rTex.height), Vector2.one / 2, 100, 0, SpriteMeshType.FullRect);
        }

        public static Sprite GenerateTileFullTexture(TileMapData tileData)
        {
            Vector2Int dimensions = GetTilePixelDimensions(tileData, 1);
            RenderTexture rTex = new RenderTexture(dimensions.x, dimensions.y, 24);
            BeginTileRendering(rTex, dimensions, 1f);
            DrawTileCompleteTexture(tileData, dimensions);
            EndTileRendering();

            Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGBA32, false, false);
            RenderTexture.active = rTex;
            tex.ReadPixels(new UnityEngine.Rect(0, 0, rTex.width, rTex.height), 0, 0);
            tex.Apply();
            RenderTexture.active = null;

            GameObject.Destroy(rTex);
            return Sprite.Create(tex, new UnityEngine.Rect(0, 0, rTex.width, rTex.height), Vector2.one / 2);
        }

        /// <summary>
        /// The deltas are the per-step offsets on the isometric grid: 128 is half the 256 block
        /// width, and 74 is a quarter of the 296 block height.
        /// </summary>
        const int BlockWidth = 256, BlockHeight = 296;
        const int BlockDeltaX = 128, BlockDeltaY = 74;
        private static Vector2Int GetTilePixelDimensions(TileMapData tileData, float scale)
        {
            // For Width 4, Depth 4 and Height 3, the width is 8*128 = 1024 and the height is
            // (4+4+6)*74 = 1036.
            float width = (tileData.Width + tileData.Depth) * BlockDeltaX * scale;
            float height = ((tileData.Width + tileData.Depth + tileData.Height * 2) * BlockDeltaY) * scale;
            return new Vector2Int((int)width, (int)height);
        }
        private static void DrawTileCompleteTexture(TileMapData tileData, Vector2Int dimensions)
        {
            int height = tileData.Height - 1;
            int start_height = 0;
            // The order runs from high x to low x, then ascending z, then ascending y. This draws
            // the higher-on-screen cells first, so lower, nearer and taller blocks paint over the
            // ones behind them.
            for (int x = tileData.Width - 1; x >= 0; x--)
            {
                for (int z = 0; z < tileData.Depth; ++z)
                {
                    for (int y = start_height; y <= height; ++y)
                    {
                        int blockId = tileData.GetBlockId(x, y, z);
                        // An id of 0 marks an empty cell, which is not drawn.
                        if (blockId == 0) continue;

                        BlockData blockData = _containerData._blocks[blockId];
                        DrawBlock(x, y, z, tileData, dimensions, blockData);
                    }
                }
            }
        }

        private static void DrawTileStateTexture(TileState tileState, TileMapData tileData, Vector2Int dimensions)
        {
            int height = tileData.Height - 1;
            int start_height = 0;
            for (int x = tileData.Width - 1; x >= 0; x--)
                for (int z = 0; z < tileData.Depth; ++z)
                    for (int y = start_height; y <= height; ++y)
                    {
                        int blockId = tileData.GetBlockId(x, y, z);
                        // An empty cell at ground level is drawn as block 1 so the tile floor has
                        // no holes, while empty cells above ground are skipped.
                        if (blockId == 0)
                        {
                            if (y == 0)
                            {
                                blockId = 1;
                            }
                            else continue;
                        }

                        BlockData blockData = _containerData._blocks[blockId];

                        // Blocks held in the tile state are drawn with the greyscale-off material
                        // and all others with greyscale-on. The material is loaded from Resources
                        // for every block.
                        if (tileState.ContainsBlock(new Vector3Int(x, y, z)))
                        {
                            DrawBlock(x, y, z, tileData, dimensions, blockData, Resources.Load<Material>("Materials/Greyscaler-Off"));
                        }
                        else
                        {
                            DrawBlock(x, y, z, tileData, dimensions, blockData, Resources.Load<Material>("Materials/Greyscaler-On"));
                        }
                    }
        }

        static void DrawBlock(int x, int y, int z, TileMapData tileData, Vector2Int dimensions, BlockData blockData, Material mat = null)
        {
            int height = BlockHeight, width = BlockWidth;
            int referenceYOffset = 0;
            Texture2D tex = null;

            // A random sprite is picked on each call, and its texture size replaces the 256x296
            // defaults.
            tex = blockData.GetRandomSprite().texture;
            height = tex.height;
            width = tex.width;

            BlockPlacementData block = tileData.GetBlock(x, y, z);

            float xOffset = block.XOffset;
            float yOffset = block.YOffset;
            // For example, x=1, z=2, y=1 with Depth 4 gives posX = 3*128 = 384 and posY =
            // (1+4-2-1+2)*74 = 296, before the block's own offsets are added.
            float posX = (x + z) * BlockDeltaX + xOffset;
            float posY = (x + tileData.Depth - z - 1 + (y * 2)) * BlockDeltaY + referenceYOffset + yOffset;

            // Y position is bottom of sprite, so invert it so that it starts at the top
            posY = dimensions.y - height - posY;

            Graphics.DrawTexture(new UnityEngine.Rect(posX, posY, width, height), tex, mat);
        }

        private static void EndTileRendering()
        {
            // This pops the matrix pushed in BeginTileRendering, so the two calls must always be
            // paired.
            GL.PopMatrix();
            RenderTexture.active = null;
        }

        static void BeginTileRendering(RenderTexture texture, Vector2Int dimensions, float scale)
        {
            RenderTexture.active = texture;
            GL.PushMatrix();
            // Top is 0 and bottom is dimensions.y, so y grows downward, which matches the inverted
            // posY in DrawBlock.
            GL.LoadPixelMatrix(0, dimensions.x, dimensions.y, 0);
            // Scaling the modelview lets unscaled block coordinates land in a texture sized by the
            // scale.
            GL.modelview *= Matrix4x4.Scale(Vector3.one * scale);
        }
    }
}
