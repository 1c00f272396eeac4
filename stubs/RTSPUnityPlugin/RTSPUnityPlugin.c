/* Stand-in for the native video decoder RTSPUnityPlugin (the player's H.264 frames from the machine's TCP link,
 * and the audience camera stream): it takes stream bytes and counts the pictures in them, and plays a camera of
 * its own for a stream address. It draws nothing.
 * Build: gcc -shared -fPIC -O2 -o libRTSPUnityPlugin.so RTSPUnityPlugin.c -lpthread
 */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

/* ---- the frame decoders of WebStreamTexture: two channels ---- */
typedef struct {
    int open;
    int width, height;
    long frames;
} Decoder;

static Decoder decoders[2];
static int logEnabled;

void DecodeLogEnable(void) { logEnabled = 1; }

static int initOne(Decoder *d, int sourceWidth, int sourceHeight) {
    if (sourceWidth <= 0 || sourceHeight <= 0) return -1;
    d->open = 1;
    d->width = sourceWidth;
    d->height = sourceHeight;
    d->frames = 0;
    return 0;
}

int initDecoder(int sourceWidth, int sourceHeight, void *texture, int targetWidth, int targetHeight) {
    return initOne(&decoders[0], sourceWidth, sourceHeight);
}

int initDecoder_1(int sourceWidth, int sourceHeight, void *texture, int targetWidth, int targetHeight) {
    return initOne(&decoders[1], sourceWidth, sourceHeight);
}

int freeDecoder(void) { decoders[0].open = 0; return 0; }
int freeDecoder_1(void) { decoders[1].open = 0; return 0; }

/* The pictures in an Annex-B buffer: NAL units of type 1 (a slice) or 5 (a key frame) after a start code. */
static int decodeOne(Decoder *d, const uint8_t *buffer, int size) {
    int pictures = 0;
    if (!d->open || buffer == 0) return -1;
    for (int i = 0; i + 3 < size; i++) {
        if (buffer[i] == 0 && buffer[i + 1] == 0 && buffer[i + 2] == 1) {
            int type = buffer[i + 3] & 0x1f;
            if (type == 1 || type == 5) pictures++;
            i += 2;
        }
    }
    d->frames += pictures;
    return pictures;
}

int bufferDecode(const uint8_t *buffer, int bufSize) { return decodeOne(&decoders[0], buffer, bufSize); }
int bufferDecode_1(const uint8_t *buffer, int bufSize) { return decodeOne(&decoders[1], buffer, bufSize); }

/* ---- the audience stream of RTSPTexture: a camera of its own, twenty pictures a second ---- */
static pthread_mutex_t streamLock = PTHREAD_MUTEX_INITIALIZER;
static int streamOpen, interrupted, isReplay;
static long decodedFrames, renderedFrames;
#define REPLAY_FRAMES 100   /* a replay lasts five seconds */
static float unityTime;

void SetTimeFromUnity(float t) { unityTime = t; }
void *GetRenderEventFunc(void) { return 0; }

/* Any stream address opens; the size stays as the caller gave it. A replay's address ends after REPLAY_FRAMES. */
int SetSourceUrl(const char *url, int *srcWidth, int *srcHeight, int timeoutSeconds) {
    if (url == 0 || url[0] == 0) return -1;
    pthread_mutex_lock(&streamLock);
    streamOpen = 1;
    interrupted = 0;
    isReplay = strstr(url, "/replay/") != 0;
    decodedFrames = renderedFrames = 0;
    pthread_mutex_unlock(&streamLock);
    return 0;
}

int SetTargetTexture(void *texture, int h, int w) { return streamOpen ? 0 : -1; }

/* Waits for the camera's next picture (50 ms); 1 when one came, 0 after a replay's end, -1 when the stream is
 * closed or interrupted. */
int ReadAndDecode(int timeoutSeconds) {
    struct timespec wait = { 0, 50 * 1000 * 1000 };
    nanosleep(&wait, 0);
    pthread_mutex_lock(&streamLock);
    int ret = !streamOpen || interrupted ? -1 : isReplay && decodedFrames >= REPLAY_FRAMES ? 0 : 1;
    if (ret > 0) decodedFrames++;
    pthread_mutex_unlock(&streamLock);
    return ret;
}

/* 1 when a picture came since the last call. */
int rtspRenderFrame(void) {
    pthread_mutex_lock(&streamLock);
    int ret = decodedFrames > renderedFrames ? 1 : 0;
    renderedFrames = decodedFrames;
    pthread_mutex_unlock(&streamLock);
    return ret;
}

void interruptStream(void) {
    pthread_mutex_lock(&streamLock);
    interrupted = 1;
    pthread_mutex_unlock(&streamLock);
}

void CloseStream(void) {
    pthread_mutex_lock(&streamLock);
    streamOpen = 0;
    pthread_mutex_unlock(&streamLock);
}
