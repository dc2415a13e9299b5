/*
 * Builds the row of placeholder blocks and connector shadows for a tile of a given width. It
 * reuses existing children before spawning new ones from the pool. Blocks sit at even indices and
 * connectors at odd ones, so width n needs 2n−1 children. Each child gets the placeholder state
 * color, through TileBlock when present and otherwise directly on its SVG image.
 */
using UnityEngine;

namespace evil.words {
    public class PlaceholderTile : MonoBehaviour
    {
		public PlaceholderType PlaceholderType;

		public void SetWidth(int tileWidth)
		{
			// All children are hidden first, so when the width shrinks the surplus children stay
			// hidden; only indices below blockCount are shown again.
			foreach(Transform tf in transform)
            {
                tf.gameObject.SetActive(false);
            }

			int existingCount = transform.childCount;

			// Example: width 3 gives block, connector, block, connector, block, which is 5
			// children. Width 0 gives -1, and the loop does not run.
			var blockCount = tileWidth + (tileWidth-1);
			for(int i = 0; i < blockCount; i++)
			{
				Transform blockShadow;

                // A reused child keeps the prefab it was spawned from; the even/odd prefab choice
                // applies only to newly spawned children.
                if (existingCount > i)
				{
					blockShadow = transform.GetChild(i);
					blockShadow.gameObject.SetActive(true);
				}
				else if(i%2 == 0) //even, placeholder block
				{
					var prefab = GameManager.TilePlaceholderBlockPrefab;
					if(PlaceholderType == PlaceholderType.DROPZONE)
					{
						prefab = GameManager.DropZonePlaceholderBlockPrefab;
					}
					blockShadow = GameManager.PrefabPool.Spawn(prefab);
					blockShadow.position = Vector3.zero;
					blockShadow.SetParent(transform, false);
				}
				else // odd, adjacency shadow
				{
					blockShadow = GameManager.PrefabPool.Spawn(GameManager.TileConnectorShadowPrefab);
					if(PlaceholderType == PlaceholderType.DROPZONE)
					{
						blockShadow = GameManager.PrefabPool.Spawn(GameManager.DropTileConnectorPrefab);
					}
					blockShadow.position = Vector3.zero;
					blockShadow.SetParent(transform, false);
				}
				var tileBlock = blockShadow.GetComponent<TileBlock>();
				if(tileBlock)
				{
					tileBlock.SetColor(LetterTile.TileState.PLACEHOLDER);
				}
				else
				{
					blockShadow.GetComponent<SVGImporter.SVGImage>().color = LetterTile.StateColors[LetterTile.TileState.PLACEHOLDER];
				}
			}
        }
    }
}
