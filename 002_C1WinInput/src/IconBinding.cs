/*
 * Keeps one resolved icon from whichever source was set last: a direct image, an image list with
 * an index or key, or a ready icon. Each setter updates its fields and then calls UpdateIcon,
 * which builds the icon, fills an empty size from ImageSize, stores it and raises IconChanged.
 * SetImageList moves the Disposed and RecreateHandle handlers from the old list to the new one.
 * Handle recreation raises Invalidated, and disposal detaches the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

internal sealed class IconBinding : IDisposable
{
	private C1Icon _icon;

	private Image _image;

	private ImageList _imageList;

	/// <summary>
	/// -1 means no index is selected.
	/// </summary>
	private int _imageIndex = -1;

	private string _imageKey = string.Empty;

	private Size _imageSize = DefaultSizes.ButtonImageSize;

	public event EventHandler Invalidated;

	public event EventHandler<IconHolder> IconChanged;

	private void OnInvalidated()
	{
		Invalidated?.Invoke(this, EventArgs.Empty);
	}

	private void OnIconChanged(C1Icon icon)
	{
		IconChanged?.Invoke(this, new IconHolder(icon));
	}

	public C1Icon Icon
	{
		get
		{
			return _icon;
		}
		set
		{
			if (_icon != value)
			{
				// Clearing the list and the image first makes UpdateIcon take the passed icon as
				// is, and a bitmap icon carrying its own list re-attaches that list.
				SetImageList(null);
				_image = null;
				UpdateIcon(value);
			}
		}
	}

	public Image Image
	{
		get
		{
			// Reads the source of the current icon rather than _image, so an icon picked from an
			// image list also reports its bitmap here.
			if (!(_icon is C1BitmapIcon { Source: var source }))
			{
				return null;
			}
			return source;
		}
		set
		{
			if (_image != value)
			{
				_image = value;
				if (_image != null)
				{
					_imageList = null;
				}
				UpdateIcon();
			}
		}
	}

	public int ImageIndex
	{
		get
		{
			if (_imageList == null)
			{
				return -1;
			}
			// Clamps a stale index to the last entry, e.g. index 5 with 3 images becomes 2; an
			// empty list yields -1.
			if (_imageList != null && _imageList.Images.Count <= _imageIndex)
			{
				_imageIndex = _imageList.Images.Count - 1;
			}
			return _imageIndex;
		}
		set
		{
			// -1 is always accepted; any other value needs a list and must be below its image
			// count.
			if (value != -1)
			{
				if (_imageList == null)
				{
					throw new ArgumentOutOfRangeException("ImageIndex");
				}
				if (_imageList != null && _imageList.Images.Count <= value)
				{
					throw new ArgumentOutOfRangeException("ImageIndex");
				}
			}
			if (_imageIndex != value)
			{
				_imageIndex = value;
				UpdateIcon();
			}
		}
	}

	public string ImageKey
	{
		get
		{
			return _imageKey;
		}
		set
		{
			if (_imageKey != value)
			{
				_imageKey = value;
				UpdateIcon();
			}
		}
	}

	public ImageList ImageList
	{
		get
		{
			return _imageList;
		}
		set
		{
			if (_imageList != value)
			{
				SetImageList(value);
				_image = null;
				UpdateIcon();
			}
		}
	}

	public Size ImageSize
	{
		get
		{
			return _imageSize;
		}
		set
		{
			_imageSize = value;
		}
	}

	private void SetImageList(ImageList imageList)
	{
		if (_imageList != null)
		{
			_imageList.Disposed -= OnImageListDisposed;
			_imageList.RecreateHandle -= OnImageListRecreateHandle;
		}
		_imageList = imageList;
		if (_imageList != null)
		{
			_imageList.Disposed += OnImageListDisposed;
			_imageList.RecreateHandle += OnImageListRecreateHandle;
		}
	}

	private void OnImageListRecreateHandle(object sender, EventArgs e)
	{
		OnInvalidated();
	}

	private void OnImageListDisposed(object sender, EventArgs e)
	{
		// Only detaches the list; the current icon is not rebuilt.
		SetImageList(null);
	}

	private void UpdateIcon(C1Icon icon = null)
	{
		if (_image != null)
		{
			icon = new C1BitmapIcon
			{
				Source = _image
			};
		}
		else if (_imageList != null)
		{
			if (ImageIndex > -1)
			{
				C1BitmapIcon indexIcon = new C1BitmapIcon
				{
					ImageList = _imageList,
					ImageIndex = ImageIndex,
					Source = _imageList.Images[ImageIndex]
				};
				indexIcon.Size = _imageList.ImageSize;
				icon = indexIcon;
			}
			// When both the index and the key match, the key icon wins because it is assigned
			// last.
			if (_imageList.Images.ContainsKey(ImageKey))
			{
				C1BitmapIcon keyIcon = new C1BitmapIcon
				{
					ImageList = _imageList,
					ImageKey = ImageKey,
					Source = _imageList.Images[ImageKey]
				};
				keyIcon.Size = _imageList.ImageSize;
				icon = keyIcon;
			}
		}
		else if (icon is C1BitmapIcon bitmapIcon)
		{
			// Reached only when no image or list is set: a passed bitmap icon's list, index and
			// key are adopted so the properties describe it.
			if (bitmapIcon.ImageList is ImageList imageList)
			{
				SetImageList(imageList);
			}
			_imageIndex = bitmapIcon.ImageIndex;
			_imageKey = bitmapIcon.ImageKey;
		}
		if (icon != null)
		{
			// Only an empty size is filled in, so sizes taken from an image list are kept.
			if (icon.Size.IsEmpty)
			{
				icon.Size = ImageSize;
			}
		}
		_icon = icon;
		OnIconChanged(_icon);
	}

	public void Dispose()
	{
		SetImageList(null);
		_icon = null;
		_image = null;
	}
}
