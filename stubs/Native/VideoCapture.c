/*
 * Stand-in of the VideoCapture library (the capture plugin of VideoPanelOptimized): nothing is
 * captured or drawn. It keeps the texture it is given and counts the render events and the
 * StopCapture and UnityPluginUnload calls. GetCaptureState (not part of the library) reads them back.
 */

typedef void (*RenderEvent)(int eventId);

static void *s_texture;
static int s_renders;
static int s_stops;
static int s_unloads;

static void OnRenderEvent(int eventId)
{
    s_renders++;
}

void SetTextureFromUnity(void *texture)
{
    s_texture = texture;
}

RenderEvent GetRenderEventFunc(void)
{
    return OnRenderEvent;
}

void StopCapture(void)
{
    s_stops++;
}

void UnityPluginUnload(void)
{
    s_unloads++;
}

void GetCaptureState(void **texture, int *renders, int *stops, int *unloads)
{
    *texture = s_texture;
    *renders = s_renders;
    *stops = s_stops;
    *unloads = s_unloads;
}
