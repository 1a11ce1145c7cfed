using System.Collections;
using UnityEngine;

namespace FreeDraw
{
    // The drawing board. In draw mode it loads the stored canvas, then paints with the pen where
    // the mouse is held over it and reports each pixel to DrawingSettings.
    public class Drawable : MonoBehaviour
    {
        public static Color Pen_Colour = Color.red;
        public static int Pen_Width = 3;
        public static Drawable drawable;
        public static Drawable Instance;

        public delegate void Brush_Function(Vector2 pixel);
        public Brush_Function current_brush;

        public Sprite drawable_sprite;
        public Texture2D drawable_texture;
        public bool drawingLoaded;

        void Awake()
        {
            drawable = this;
            Instance = this;
            drawable_sprite = GetComponent<SpriteRenderer>().sprite;
            drawable_texture = drawable_sprite.texture;
            SetPenBrush();
        }

        IEnumerator Start()
        {
            if (!DataService.Instance.drawMode)
            {
                yield break;
            }
            yield return StartCoroutine(APIHandler.Instance.loadPixels(drawable_texture));
            drawingLoaded = true;
            DrawingSettings.Instance.startDraw();
        }

        void Update()
        {
            if (!drawingLoaded || !Input.GetMouseButton(0))
            {
                return;
            }
            // Mouse to world to the sprite's pixels, the sprite centred on the board.
            Vector3 local = Cam.Instance.mainCamera.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            float x = local.x / transform.localScale.x * drawable_sprite.pixelsPerUnit + drawable_sprite.rect.width / 2;
            float y = local.y / transform.localScale.y * drawable_sprite.pixelsPerUnit + drawable_sprite.rect.height / 2;
            if (x >= 0 && y >= 0 && x < drawable_sprite.rect.width && y < drawable_sprite.rect.height)
            {
                current_brush(new Vector2(x, y));
            }
        }

        public void SetPenBrush()
        {
            current_brush = PenBrush;
        }

        // A Pen_Width square of Pen_Colour; each pixel is reported before it is painted, so an
        // erased pixel is still seen there. y is reported from the top.
        void PenBrush(Vector2 pixel)
        {
            int height = (int)drawable_sprite.rect.height;
            int left = (int)pixel.x - Pen_Width / 2;
            int bottom = (int)pixel.y - Pen_Width / 2;
            for (int x = left; x < left + Pen_Width; x++)
            {
                for (int y = bottom; y < bottom + Pen_Width; y++)
                {
                    if (x >= 0 && y >= 0 && x < drawable_sprite.rect.width && y < height)
                    {
                        DrawingSettings.Instance.addPixel(x, height - y);
                        drawable_texture.SetPixel(x, y, Pen_Colour);
                    }
                }
            }
            drawable_texture.Apply();
        }

        public void setFromTexture(Texture2D texture)
        {
            drawable_texture.SetPixels(texture.GetPixels());
            drawable_texture.Apply();
        }
    }
}
