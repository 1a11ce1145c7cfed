/*
 * Drives draw mode through the host's scripted frames, mouse input and method calls, then checks
 * the price label, the alert text, the pixels of Drawable's texture, DrawingSettings' pixel list,
 * PlayerPrefs and what reached the server's /pixels endpoint. The shared HttpClient talks to that
 * server directly, both to seed a pixel before the game loads it and to read the saved canvas
 * afterwards.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using FreeDraw;
using UnityEngine;
using Xunit;

public class DrawingTests : GameTest
{
    static readonly HttpClient http = new HttpClient();

    /// <summary>The board's 64x64 pixels are centred on the screen (512, 300), 7.5 screen pixels each.</summary>
    void DrawMode() { Run("frames 2", "call Store StoreViewController.startDrawMode", "frames 4"); }

    /// <summary>
    /// Returns the stored canvas as raw JSON text, which the tests search for whole pixel arrays
    /// such as [32,32,255,0,0,255]: x 32, y 32, opaque red.
    /// </summary>
    Task<string> Canvas() { return http.GetStringAsync(host.ServerAddress + "/pixels"); }

    static string Price() { return Label("SatText"); }

    [Fact]
    public async Task A_drawing_is_painted_saved_to_the_server_and_loaded_next_time()
    {
        DrawMode();
        Assert.False(Shown("LoadingText"));
        // The board starts at screen x 272 and y 60, so (512, 300) is pixel (32, 32), since 240 /
        // 7.5 = 32, and (572, 300) is pixel (40, 32); the first click paints in red, the second in
        // blue.
        Run("mouse down 512 300", "mouse up", "call DrawingTools DrawingSettings.SetMarkerBlue", "mouse down 572 300", "mouse up");
        // One click is priced at 9 pixels, so two clicks give 18, with nothing removed.
        Assert.Equal("18 SAT \nremoved pixels: 0", Price());
        Assert.Equal(Color.red, Drawable.Instance.drawable_texture.GetPixel(32, 32));
        Run("call DrawingTools DrawingSettings.savePixels");
        Assert.Equal("Loading...", Label("AlertText"));
        Assert.False(Shown("AlertButton"));
        // The result replaces the loading text only after two more frames, once the request has
        // finished.
        Run("frames 2");
        Assert.Equal("Saved 18 pixels", Label("AlertText"));
        string canvas = await Canvas();
        Assert.Contains("[32,32,255,0,0,255]", canvas);
        Assert.Contains("[40,32,0,0,255,255]", canvas);

        Run("call DrawingTools DrawingSettings.close", "frames 2");
        Assert.False(DataService.Instance.drawMode);
        // Reopening draw mode loads the canvas from the server again, so the blue pixel comes
        // back.
        Run("call Store StoreViewController.startDrawMode", "frames 4");
        Assert.Equal(Color.blue, Drawable.Instance.drawable_texture.GetPixel(40, 32));
    }

    [Fact]
    public async Task Each_coordinate_is_priced_once_erasing_drops_new_pixels_and_counts_removed_ones()
    {
        // The green pixel is on the server before draw mode opens, so it arrives as a loaded
        // pixel, not a drawn one.
        await http.PostAsync(host.ServerAddress + "/pixels", new StringContent("{\"data\":{\"pixels\":[[10,10,0,255,0,255]],\"user_id\":\"\"}}", Encoding.UTF8, "application/json"));
        DrawMode();
        // The move stays on the same point, and the price stays 9.
        Run("mouse down 512 300", "mouse move 512 300", "mouse up");
        Assert.Equal("9 SAT \nremoved pixels: 0", Price());
        Run("call DrawingTools DrawingSettings.SetEraser", "mouse down 512 300", "mouse up");
        Assert.Equal("0 SAT \nremoved pixels: 0", Price());
        // Erasing where nothing was drawn or loaded changes neither count.
        Run("mouse down 280 450", "mouse up");
        Assert.Equal("0 SAT \nremoved pixels: 0", Price());

        // The loaded pixel (10, 10 from the top) is row 54 of the texture.
        Run("mouse down 347 465", "mouse up");
        Assert.Equal("1 SAT \nremoved pixels: 1", Price());
        Assert.Equal(0, Drawable.Instance.drawable_texture.GetPixel(10, 54).a);
        // Reset restores the loaded pixel's colour and clears both counts.
        Run("call DrawingTools DrawingSettings.reset");
        Assert.Equal("0 SAT \nremoved pixels: 0", Price());
        Assert.Equal(Color.green, Drawable.Instance.drawable_texture.GetPixel(10, 54));

        // Painted over, then erased: the loaded pixel's erasure is still sent and counted.
        Run("call DrawingTools DrawingSettings.SetMarkerRed", "mouse down 347 465", "mouse up");
        Run("call DrawingTools DrawingSettings.SetEraser", "mouse down 347 465", "mouse up");
        Assert.Equal("1 SAT \nremoved pixels: 1", Price());
    }

    [Fact]
    public void A_full_channel_is_sent_as_255_and_a_half_as_127()
    {
        DrawMode();
        // A 0.5 channel is 127.5 out of 255 and is sent as 127, not 128; a full channel is sent as
        // 255.
        Run("set DrawingTools DrawingSettings.currentColor 1,0.5,0,1", "call DrawingTools DrawingSettings.addPixel 1 1");
        Assert.Equal(new[] { 1, 1, 255, 127, 0, 255 }, DrawingSettings.Instance.drawnPixels[0]);
        Run("call DrawingTools DrawingSettings.PartialSetEraser", "call DrawingTools DrawingSettings.addPixel 2 2");
        Assert.Equal(new Color(1, 1, 1, 0.5f), Drawable.Pen_Colour);
        Assert.Equal(new[] { 2, 2, 255, 255, 255, 127 }, DrawingSettings.Instance.drawnPixels[1]);
    }

    [Fact]
    public async Task Nothing_is_sent_before_the_canvas_has_loaded()
    {
        // Only two frames pass after opening draw mode, against four in DrawMode, so the save
        // comes before the canvas has loaded.
        Run("frames 2", "call Store StoreViewController.startDrawMode", "frames 2", "call DrawingTools DrawingSettings.savePixels", "frames 2");
        Assert.False(PlayerPrefs.HasKey("currentPixels"));
        Assert.False(Shown("AlertView"));
        Assert.Equal("{\"pixels\":[]}", await Canvas());
    }
}
