/* Stand-in for Windows' user32 window calls that WindowMan makes: each prints its call. */
#include <stdio.h>

static void *const window = (void *)1;

void *FindWindow(void *zeroOnly, const char *windowName)
{
	printf("user32: FindWindow(%s)\n", windowName);
	fflush(stdout);
	return window;
}

int SetWindowLong(void *hWnd, int index, int newLong)
{
	printf("user32: SetWindowLong(%d, 0x%x)\n", index, newLong);
	fflush(stdout);
	return 0;
}

int SetWindowPos(void *hWnd, int insertAfter, int x, int y, int cx, int cy, unsigned flags)
{
	printf("user32: SetWindowPos(x=%d, y=%d, %dx%d)\n", x, y, cx, cy);
	fflush(stdout);
	return 1;
}

int DrawMenuBar(void *hWnd)
{
	printf("user32: DrawMenuBar\n");
	fflush(stdout);
	return 1;
}
