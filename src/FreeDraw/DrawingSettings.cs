/*
 * Keeps a per-session record of the pixels the user paints or erases, measured against a snapshot
 * of the drawing. It shows the size of that record as a SAT price and sends it as JSON. It also
 * sets pen colour, width and transparency, and pans or zooms the camera. startDraw must run first,
 * because it creates drawnPixels and prevTexture, which addPixel, shouldAdd, reset and savePixels
 * all read. For each painted pixel, addPixel looks for an earlier record with exists, asks
 * shouldAdd about new ones and refreshes the text through setPrice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace FreeDraw
{
    // This class is used to change settings of the drawing sceen, like marker width and color
    // This is a very basic class: you should use variables and function here to suit your needs
    // You can use method in other classes by, for instance, "FreeDraw.Drawable.Pen_Colour = Color.blue", or whatever values you wish
	public class DrawingSettings : MonoBehaviour
	{
        public GameObject loadingText;
        public Text satText;
        /// <summary>
        /// Copy of the drawing taken by startDraw; reset puts it back, and erasures are judged
        /// against it.
        /// </summary>
        public Texture2D prevTexture;
        /// <summary>
        /// Counts erasures of pixels that were visible; it is shown beside the price and zeroed by
        /// startDraw and reset.
        /// </summary>
        int removedAmount = 0;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still points at this object, so
        /// destroying an older object leaves a newer one registered.
        /// </summary>
        static public DrawingSettings Instance;

        /// <summary>
        /// One entry per changed pixel as {x, y, red, green, blue, alpha}, with channels from 0 to
        /// 255; there is at most one entry per (x, y), because addPixel replaces or removes an
        /// existing one instead of adding a second.
        /// </summary>
        public List<int[]> drawnPixels;
        public string penColor;

        void Start() {

        }
        // Called at startup
        void Awake()
		{
            // Red is the starting colour; the pen is set only if Drawable.drawable already exists
            // at this point.
            currentColor = Color.red;
            if (Drawable.drawable != null)
            {
                SetMarkerColour(currentColor);
                Drawable.drawable.SetPenBrush();
            }
            Instance = this;
        }
        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void startDraw()
        {
            removedAmount = 0;
            drawnPixels = new List<int[]>();
            // The snapshot is a separate texture of the same size filled with the current pixels,
            // so later painting on drawable_texture leaves it unchanged.
            prevTexture = new Texture2D(Drawable.Instance.drawable_texture.width, Drawable.Instance.drawable_texture.height);
            prevTexture.SetPixels(Drawable.Instance.drawable_texture.GetPixels());
            setPrice();
            loadingText.SetActive(false);
            Debug.Log("current color " + currentColor);

        }

        void setPrice()
        {
            // One SAT per recorded pixel, e.g. 3 entries and 1 erasure show "3 SAT" and then
            // "removed pixels: 1" on the next line.
            satText.text = drawnPixels.Count + " SAT \nremoved pixels: " + removedAmount;
        }

        public void close()
        {
            StoreViewController.Instance.stopDrawMode();
        }

        public void reset()
        {
            drawnPixels = new List<int[]>();
            removedAmount = 0;
            // Puts the snapshot back on the drawing so the picture matches the emptied record.
            Drawable.Instance.setFromTexture(prevTexture);
            setPrice();
        }

        /// <summary>
        /// Linear search by coordinates that returns the entry index or -1, so each addPixel costs
        /// time in proportion to the number of entries.
        /// </summary>
        int exists(int x, int y) {
            for (int a = 0; a < drawnPixels.Count; a++) {
                if(drawnPixels[a][0] == x && drawnPixels[a][1] == y) {
                    return a;
                }
            }
            return -1;
        }

        bool shouldAdd(int[] data) {
            int y = data[1];
            // Flips y into a texture row: with height 100, y 10 reads row 90, while y 0 reads row
            // 0 because of the modulo.
            int row = ((int)Drawable.Instance.drawable_sprite.rect.height - y) % (int)Drawable.Instance.drawable_sprite.rect.height;
            int alpha = data[5];
            float PrevAlpha = prevTexture.GetPixel(data[0],row).a;
            float CurrentAlpha = Drawable.Instance.drawable_texture.GetPixel(data[0], row).a;
            Debug.Log(alpha+ " " +PrevAlpha);
            // Any non-zero alpha is recorded. An erase (alpha 0) is recorded only if the pixel is
            // visible now, which also counts as a removal, or was visible in the snapshot.
            if (alpha == 0)
            {
                if (CurrentAlpha != 0 || CurrentAlpha == 255)
                {
                    removedAmount++;
                    return true;
                }
                else if (PrevAlpha != 0 || PrevAlpha == 255)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        public void addPixel(int x, int y) {
            Debug.Log(currentColor);
            // Channels are scaled from 0..1 to 0..255 and truncated, e.g. alpha 0.5 becomes 127.
            int alpha = (int)(currentColor.a * 255);
            int red = (int)(currentColor.r * 255);
            int green = (int)(currentColor.g * 255);
            int blue = (int)(currentColor.b * 255);

            int[] arr = new int[] { x, y, red, green, blue, alpha };
            int existsAt = exists(x, y);
            if (existsAt != -1)
            {
                // Erasing a pixel that this session had painted drops its entry instead of keeping
                // a paint record.
                if (currentColor.a == 0 && drawnPixels[existsAt][5] != 0)
                {
                    Debug.Log("removing");
                    drawnPixels.RemoveAt(existsAt);
                    // A pixel the snapshot already had is erased too, so it is recorded and
                    // counted as a first erasure of it would be.
                    if (prevTexture.GetPixel(x, ((int)Drawable.Instance.drawable_sprite.rect.height - y) % (int)Drawable.Instance.drawable_sprite.rect.height).a != 0)
                    {
                        removedAmount++;
                        drawnPixels.Add(arr);
                    }

                }
                else
                {
                    Debug.Log("replacing");
                    // Any other repeat, including painting over an erased entry, overwrites the
                    // entry in place, so the count stays the same.
                    drawnPixels[existsAt] = arr;
                }
            }
            else if (shouldAdd(arr)){
                Debug.Log("adding");
                drawnPixels.Add(arr);
            }
            setPrice();
        }

        public void makeJSON() {
            Debug.Log(LitJson.JsonMapper.ToJson(drawnPixels));
        }

        public void savePixels() {
            // Nothing is sent until the drawing has loaded.
            if (!Drawable.Instance.drawingLoaded)
            {
                return;
            }
            // Builds {"data": {"pixels": [...], "user_id": ...}} with each pixel as its six-number
            // array; user_id is empty when PlayerPrefs has no "userid".
            Dictionary<string, Dictionary<string, object>> request = new Dictionary<string, Dictionary<string, object>>();
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("pixels", drawnPixels);
            string UserId = PlayerPrefs.GetString("userid", "");
            data.Add("user_id", UserId);
            request.Add("data", data);
            string jsonString = LitJson.JsonMapper.ToJson(request);
            Debug.Log(jsonString);
            Cam.Instance.showAlertView(LangCont.Instance.getTrans("loading", "", ""), true, "OK");
            // The same JSON is kept under "currentPixels" before the upload coroutine starts.
            PlayerPrefs.SetString("currentPixels", jsonString);
            StartCoroutine(APIHandler.Instance.sendPixels(jsonString));
        }

        public void moveCameraUp() {
            // transform.position returns a struct copy, so a new Vector3 shifted by one world unit
            // is assigned instead of changing one component.
            Cam.Instance.mainCamera.transform.position = new Vector3(Cam.Instance.mainCamera.transform.position.x, Cam.Instance.mainCamera.transform.position.y + 1, Cam.Instance.mainCamera.transform.position.z);
        }

        public void moveCameraDown()
        {
            Cam.Instance.mainCamera.transform.position = new Vector3(Cam.Instance.mainCamera.transform.position.x, Cam.Instance.mainCamera.transform.position.y - 1, Cam.Instance.mainCamera.transform.position.z);
        }

        public void moveCameraLeft()
        {
            Cam.Instance.mainCamera.transform.position = new Vector3(Cam.Instance.mainCamera.transform.position.x-1, Cam.Instance.mainCamera.transform.position.y, Cam.Instance.mainCamera.transform.position.z);
        }

        public void moveCameraRight()
        {
            Cam.Instance.mainCamera.transform.position = new Vector3(Cam.Instance.mainCamera.transform.position.x+1, Cam.Instance.mainCamera.transform.position.y, Cam.Instance.mainCamera.transform.position.z);
        }

        public void zoomOut() {
            
            // Zooming out has no upper bound.
            Cam.Instance.mainCamera.orthographicSize = Cam.Instance.mainCamera.orthographicSize + 1;
        }


        public void zoomIn()
        {
            // Clamped at 1, so a size of 1.5 becomes 1 rather than 0.5.
            Cam.Instance.mainCamera.orthographicSize = Mathf.Max(1, Cam.Instance.mainCamera.orthographicSize - 1);
        }


        /// <summary>
        /// The colour that addPixel records; only Awake and the red, green, blue and eraser setters
        /// change it, while SetMarkerColour and SetTransparency leave it alone.
        /// </summary>
        public Color currentColor;
        // Changes the color of the Marker.
        public void SetMarkerColour(Color new_color)
		{
			Drawable.Pen_Colour = new_color;
		}


		// Changes the size of the Marker.
		public void SetMarkerWidth(int new_width)
		{
			Drawable.Pen_Width = new_width;
		}

		public void SetMarkerWidth(float new_width)
		{
			// Truncates toward zero, e.g. 2.9 gives width 2.
			SetMarkerWidth((int)new_width);
		}

		public float Transparency = 1.0f;

		// Sets the transparency of the marker. Note that this will set the alpha component of your marker's color, 
		// so using SetMarkerColour afterwards will change your marker's transparency
		public void SetTransparency(float amount)
		{
			Transparency = amount;
			Color mark_col = Drawable.Pen_Colour;
			mark_col.a = amount;
			Drawable.Pen_Colour = mark_col;
		}

        public static bool isCursorOverUI;
        public void SetMarkerRed()
        {
            currentColor = Color.red;
            SetMarkerColour(currentColor);
            Drawable.drawable.SetPenBrush();
        }
        public void SetMarkerGreen()
        {
            currentColor = Color.green;
            SetMarkerColour(currentColor);
            Drawable.drawable.SetPenBrush();
        }
        public void SetMarkerBlue()
        {
            currentColor = Color.blue;
            SetMarkerColour(currentColor);
            Drawable.drawable.SetPenBrush();
        }

		public void SetEraser()
		{
            // Alpha 0 is what addPixel and shouldAdd treat as erasing; unlike the colour setters,
            // this one does not call SetPenBrush.
            currentColor = new Color(1f, 1f, 1f, 0f);
            SetMarkerColour(currentColor);
        }
		public void PartialSetEraser()
		{
            // Alpha 0.5 is recorded as 127, not 0, so these pixels are handled as painting rather
            // than erasing.
            currentColor = new Color(1f, 1f, 1f, 0.5f);
            SetMarkerColour(currentColor);
		}
	}
}
