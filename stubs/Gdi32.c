/* Stand-in for CreateRoundRectRgn and DeleteObject of Windows' Gdi32.dll, which Mono lacks;
 * built as libGdi32.so. CreateRoundRectRgn returns a libgdiplus region of the given rectangle,
 * without the rounded corners, which Mono's Region.FromHrgn accepts (and copies); DeleteObject
 * frees such a region. */
#include <stddef.h>

typedef struct GpRegion GpRegion;
typedef struct { int X, Y, Width, Height; } GpRect;

int GdipCreateRegionRectI(const GpRect *rect, GpRegion **region);
int GdipDeleteRegion(GpRegion *region);

GpRegion *CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
{
    GpRect rect = { left, top, right - left, bottom - top };
    GpRegion *region = NULL;
    return GdipCreateRegionRectI(&rect, &region) == 0 ? region : NULL;
}

int DeleteObject(GpRegion *region)
{
    return GdipDeleteRegion(region) == 0;
}
