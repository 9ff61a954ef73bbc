/*
 * Supports the designer-built UI. Gui.Initialize registers the program's custom stock icons once,
 * making them available by name to every widget. IconLoader turns an icon name and size into a
 * pixbuf, falling back step by step so a missing icon still yields an image instead of an
 * exception.
 */
namespace Stetic
{
	using System;
	using Gtk;
	using Gdk;
	using System.Resources;

	internal class Gui
	{
		/// <summary>
		/// Set on the first call so that later calls to Initialize register nothing.
		/// </summary>
		private static bool initialized;

		public Gui ()
		{
		}

		internal static void Initialize (Gtk.Widget iconRenderer)
		{
			if (!initialized)
			{
				initialized = true;
				Gtk.IconFactory factory;

				factory = new Gtk.IconFactory();
				// Each PNG is loaded from the program's base folder and registered under its own
				// stock id: "connect", "settings", "disconnect" and "upload_download".
				Gtk.IconSet connect = new Gtk.IconSet(new Gdk.Pixbuf(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./connected.png")));
				factory.Add ("connect", connect);
				Gtk.IconSet settings = new Gtk.IconSet(new Gdk.Pixbuf(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./settings.png")));
				factory.Add ("settings", settings);
				Gtk.IconSet disconnect = new Gtk.IconSet(new Gdk.Pixbuf(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./disconnected.png")));
				factory.Add ("disconnect", disconnect);
				Gtk.IconSet upload_download = new Gtk.IconSet(new Gdk.Pixbuf(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./upload_download.png")));
				factory.Add ("upload_download", upload_download);
				// AddDefault adds the factory to GTK's default lookup list, so these ids resolve
				// for any widget.
				factory.AddDefault();
			}
		}

	}

	internal class IconLoader
	{
		public IconLoader ()
		{
		}

		public static Gdk.Pixbuf LoadIcon (Gtk.Widget widget, string name, Gtk.IconSize size)
		{
			// Lookup order is the widget's stock icons, then the icon theme, then the
			// missing-image icon, and finally a drawn placeholder.
			Gdk.Pixbuf pb = widget.RenderIcon (name, size, null);
			if (pb != null)
				return pb;
				
			int w, h;
			Gtk.Icon.SizeLookup (size, out w, out h);
			
			try {
				// Theme icons are requested at the pixel width that SizeLookup reports for the
				// stock size.
				return Gtk.IconTheme.Default.LoadIcon (name, w, 0);
			} catch {
				// Never fail for missing icons
				if (name != "gtk-missing-image")
					return LoadIcon (widget, "gtk-missing-image", size);
				else {
					// This is really bad, not even the missing image icon exists
					Gdk.Pixmap px = new Gdk.Pixmap (Gdk.Screen.Default.RootWindow, w, w);
					// Last resort is a w by w white square with a black border and a red X. For w
					// = 16 the diagonals run from (4,4) to (11,11) and from (11,4) to (4,11).
					Gdk.GC gc = new Gdk.GC (px);
					gc.RgbFgColor = new Color (255, 255, 255);
					px.DrawRectangle (gc, true, 0, 0, w, w);
					gc.RgbFgColor = new Color (0, 0, 0);
					px.DrawRectangle (gc, false, 0, 0, w-1, w-1);
					gc.SetLineAttributes (3, LineStyle.Solid, CapStyle.Round, JoinStyle.Round);
					gc.RgbFgColor = new Color (255, 0, 0);
					px.DrawLine (gc, w/4, w/4, w - 1 - w/4, w - 1 - w/4);
					px.DrawLine (gc, w - 1 - w/4, w/4, w/4, w - 1 - w/4);
					return Gdk.Pixbuf.FromDrawable (px, px.Colormap, 0, 0, 0, 0, w, w);
				}
			}
		}
	}

	internal class ActionGroups
	{
		public ActionGroups ()
		{
		}

		public static Gtk.ActionGroup GetActionGroup (System.Type type)
		{
			return GetActionGroup (type.FullName);
		}

		public static Gtk.ActionGroup GetActionGroup (string name)
		{
			return null;
		}
	}
}
