/* Stand-in for the two Windows window calls that Utils makes (FindWindow, SetForegroundWindow),
 * built into libuser32.so for Mono on X11. The strings come as Mono marshals them: UTF-8. */
#include <string.h>
#include <X11/Xlib.h>

static Window find( Display *dpy, Window w, const char *title )
{
	char *name = NULL;
	Window root, parent, *children = NULL, found = 0;
	unsigned int i, n = 0;

	if ( XFetchName( dpy, w, &name ) && name != NULL )
	{
		if ( strcmp( name, title ) == 0 ) found = w;
		XFree( name );
	}
	if ( found == 0 && XQueryTree( dpy, w, &root, &parent, &children, &n ) )
	{
		for ( i = 0; i < n && found == 0; i++ )
			found = find( dpy, children[ i ], title );
		if ( children != NULL ) XFree( children );
	}
	return found;
}

/* The window whose name is the title, else 0. The class is not checked: on the device every
 * form has the same class. */
void *FindWindow( const char *className, const char *title )
{
	Display *dpy = XOpenDisplay( NULL );
	Window w;

	if ( dpy == NULL ) return NULL;
	w = find( dpy, DefaultRootWindow( dpy ), title );
	XCloseDisplay( dpy );
	return (void *) w;
}

int SetForegroundWindow( void *hWnd )
{
	Display *dpy = XOpenDisplay( NULL );

	if ( dpy == NULL ) return 0;
	XRaiseWindow( dpy, (Window) hWnd );
	XCloseDisplay( dpy );
	return 1;
}
