/*
 * Stand-in of the BRIRERELVideoParser library (the video decoder of UseRenderingPlugin): nothing is
 * decoded or drawn. It keeps what it is given: the texture, the module state, the callback and the
 * last video data pushed, and counts the pushes and the render events. GetParserState (not part of
 * the library) reads them back.
 */
#include <string.h>

typedef void (*RenderEvent)(int eventId);

static void *s_texture;
static void *s_callback;
static float s_time;
static int s_initialized;
static int s_renders;
static int s_pushes; /* written by the receive thread: the data before the count */
static int s_lastSize;
static unsigned char s_last[65536];

static void OnRenderEvent(int eventId)
{
    s_renders++;
}

void SetTimeFromUnity(float t)
{
    s_time = t;
}

void SetTextureFromUnity(void *texture)
{
    s_texture = texture;
}

void SetUnityStreamingAssetsPath(const char *path)
{
}

RenderEvent GetRenderEventFunc(void)
{
    return OnRenderEvent;
}

int Add(int a, int b)
{
    return a + b;
}

void InitializeVideoModule(void)
{
    s_initialized = 1;
}

void UnInitializeVideoModule(void)
{
    s_initialized = 0;
}

void PushVideoData(int product_id, int index, unsigned char *data, int size)
{
    s_lastSize = size < (int)sizeof(s_last) ? size : (int)sizeof(s_last);
    memcpy(s_last, data, s_lastSize);
    __atomic_add_fetch(&s_pushes, 1, __ATOMIC_RELEASE);
}

void SetVideoDataCallBack(void *callback)
{
    s_callback = callback;
}

void GetParserState(void **texture, int *initialized, int *renders, int *pushes, unsigned char **last, int *lastSize)
{
    *texture = s_texture;
    *initialized = s_initialized;
    *renders = s_renders;
    *pushes = __atomic_load_n(&s_pushes, __ATOMIC_ACQUIRE);
    *last = s_last;
    *lastSize = s_lastSize;
}
