namespace CraftingDead {
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Cuts block textures and inventory sprites out of the block atlas by a normalised rect (a
	/// block data's texRect or spriteRect) and keeps each one, so a rect is cut only once.
	/// </summary>
	public class CSpriteCache : MonoBehaviour {
		[Tooltip("Atlas textur blokov")]
		[SerializeField]
		Texture2D atlas;

		readonly Dictionary<Rect, Texture> textures = new Dictionary<Rect, Texture>();

		readonly Dictionary<Rect, Sprite> sprites = new Dictionary<Rect, Sprite>();

		/// <summary>
		/// A texture of its own holding the atlas pixels inside the rect.
		/// </summary>
		public Texture GetTexture(Rect pUvRect) {
			Texture texture;
			if (!this.textures.TryGetValue(pUvRect, out texture)) {
				Rect pixelRect = this.ToPixelRect(pUvRect);
				Texture2D cut = new Texture2D((int)pixelRect.width, (int)pixelRect.height);
				cut.SetPixels(this.atlas.GetPixels((int)pixelRect.x, (int)pixelRect.y, (int)pixelRect.width, (int)pixelRect.height));
				cut.Apply();
				texture = cut;
				this.textures.Add(pUvRect, texture);
			}
			return (texture);
		}

		/// <summary>
		/// A sprite on the atlas itself, framing the rect, pivot in the centre.
		/// </summary>
		public Sprite GetSprite(Rect pUvRect) {
			Sprite sprite;
			if (!this.sprites.TryGetValue(pUvRect, out sprite)) {
				sprite = Sprite.Create(this.atlas, this.ToPixelRect(pUvRect), new Vector2(0.5F, 0.5F));
				this.sprites.Add(pUvRect, sprite);
			}
			return (sprite);
		}

		/// <summary>
		/// From 0..1 atlas coordinates to pixels, e.g. tile (1, 2) of a 256 pixel atlas, rect
		/// (0.0625, 0.125, 0.0625, 0.0625), gives (16, 32, 16, 16).
		/// </summary>
		Rect ToPixelRect(Rect pUvRect) {
			return (new Rect(pUvRect.x * this.atlas.width, pUvRect.y * this.atlas.height, pUvRect.width * this.atlas.width, pUvRect.height * this.atlas.height));
		}
	}
}
