/*
 * Lets a user mark areas on camera snapshots as cells of a 32 by 16 grid, keeping one encoded
 * string per camera. The constructor builds a camera tree, seeds each camera with a placeholder
 * image and starts a worker that swaps in a recent JPEG frame. Selecting a camera clears the grid,
 * shows its snapshot and redraws any stored cells. A mouse drag snaps a rectangle to cells, and on
 * release shows or hides them according to the add or delete mode. Applying stores, replaces or
 * removes the camera's entry in dicHitmap, the caller's dictionary, and raises HitmapChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Text.RegularExpressions;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using CommonLibrary.Properties;
using System.Diagnostics.CodeAnalysis;

namespace CommonLibrary.AreaSetting
{
    public partial class AreaSettingControl : UserControl
    {
        /// <summary>
        /// With the 20 and 30 pixel steps hard-coded in the mouse handlers, 32 columns by 16 rows
        /// span 640 by 480 pixels. canvas.Width and Height must match that, or drawn cells will not
        /// line up with the dragged rectangle.
        /// </summary>
        private const int GridWidthSize = 32;
        private const int GridHeightSize = 16;

        private readonly MediaPlayer m_mediaPlayer = new MediaPlayer();

        /// <summary>
        /// True from a press in add or delete mode until the release, or until a re-entry with the
        /// button up.
        /// </summary>
        private bool _mouseIsDown;
        private Point startPoint;
        private Point movePoint;
        private Rectangle moveRectangle;
        /// <summary>
        /// Indexed [column, row]. A Visible cell is part of the area, so cell visibility is the
        /// only record of the grid being edited.
        /// </summary>
        private Rectangle[,] searchRect = new Rectangle[GridWidthSize, GridHeightSize];

        /// <summary>
        /// Maps camera ObjectId to encoded area string. It holds the dictionary passed to
        /// SetAreaSettingPopup itself, so edits here reach the caller. It must be set before a
        /// camera is selected, because SetSelectedMode reads it.
        /// </summary>
        public Dictionary<Guid, string> dicHitmap;
        /// <summary>
        /// Starts with the placeholder for each camera Item; InitdicSnapshot replaces the entries
        /// on a worker thread.
        /// </summary>
        private Dictionary<Item, ImageSource> dicSnapshot = new Dictionary<Item, ImageSource>();
        public delegate void HitmapChangedEventHandler(string str);
        /// <summary>
        /// Raised after each apply with a random number from 0 to 9999 as text; the argument
        /// carries no area data and only signals a change.
        /// </summary>
        public event HitmapChangedEventHandler HitmapChangedEvent;

        private Language LanguageInstance;
        private ImageSource m_defaultImage;

        public AreaSettingControl()
        {
            InitializeComponent();
            
            // Must run before LoadCameraTreeView, which stores m_defaultImage for every camera it
            // finds.
            InitDefaultImage();

            LoadCameraTreeView();

            // Cells are added before moveRectangle, so the rectangle, as a later canvas child,
            // draws above them.
            InitSearchMaskRect();

            moveRectangle = new Rectangle();
            moveRectangle.Stroke = Brushes.Yellow;
            moveRectangle.Fill = Brushes.Transparent;
            canvas.Children.Add(moveRectangle);

            LanguageInstance = CommonLibrary.Language.GetInstance();
            SetLanguage();

            // Runs after the tree is loaded, because it fetches frames only for cameras already in
            // dicSnapshot.
            Task.Run(() => 
            { 
                InitdicSnapshot();
            });
        }

        /// <summary>
        /// Walks each camera-kind top item. Only cameras that are not folders become tree nodes,
        /// all at one flat level; groups are searched but not shown.
        /// </summary>
        private void LoadCameraTreeView()
        {
            System.Collections.ObjectModel.Collection<Item> levelOneItems = Configuration.Instance.GetItemsByKind(Kind.Camera);

            foreach (Item item in levelOneItems)
            {
                CheckChildren(item);
            }
        }

        private void CheckChildren(Item parent)

        {
            List<Item> childItems = parent.GetChildren();

            if (childItems != null)

            {
                // StringNumberCompare orders the children of each parent, so Cam2 comes before
                // Cam10.
                if (childItems.Count > 1)
                    childItems.Sort((a, b) => { return StringNumberCompare(a.Name, b.Name); });

                foreach (Item childItem in childItems)

                {
                    // FolderType.No picks real cameras; a camera-kind folder falls to the else
                    // branch and is searched if it has children.
                    if (childItem.FQID.Kind == Kind.Camera && childItem.FQID.FolderType == FolderType.No)

                    {
                        TreeViewItem cameraTreeViewItem = new TreeViewItem();
                        cameraTreeViewItem.Header = childItem.Name;
                        cameraTreeViewItem.Tag = childItem;
                        tree.Items.Add(cameraTreeViewItem);

                        // Set, not added: the same camera item may be reached twice through
                        // different parents.
                        dicSnapshot[childItem] = m_defaultImage;
                    }

                    else if (childItem.HasChildren != HasChildren.No)
                        CheckChildren(childItem);
                }
            }
        }

        /// <summary>
        /// Compares names in natural order. Splitting on a captured digit group keeps digit runs as
        /// their own tokens, e.g. "Cam10" gives "Cam", "10", "". Digit tokens compare as numbers
        /// and others with string.Compare, and the first difference decides.
        /// </summary>
        private static int StringNumberCompare(string x, string y)
        {
            const string re = @"(\d+)";

            // With the 500 ms timeout, a slow split throws RegexMatchTimeoutException instead of
            // stalling the sort.
            var tokensX = Regex.Split(x, re, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(500));
            var tokensY = Regex.Split(y, re, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(500));

            var compare = 0;

            // Bounded by the larger token count; the check inside ends the loop when one name runs
            // out.
            var maxl = Math.Max(tokensX.Length, tokensY.Length);

            for (var i = 0; i < maxl; i++)
            {
                if (tokensX.Length < i + 1 || tokensY.Length < i + 1)
                {
                    // When one name has fewer tokens it sorts first.
                    compare = tokensX.Length > tokensY.Length ? 1 : -1;
                    break;
                }

                int numX, numY;
                // Both tokens must parse. A digit run too long for int fails TryParse and is
                // compared as text instead.
                if (int.TryParse(tokensX[i], out numX) && int.TryParse(tokensY[i], out numY))
                {
                    if (numX == numY)
                        continue;

                    compare = numX > numY ? 1 : -1;
                    break;
                }

                // E.g. "Cam9" vs "Cam10": "Cam" ties, then 9 < 10 returns -1.
                compare = string.Compare(tokensX[i], tokensY[i]);

                if (compare != 0)
                    break;
            }

            return compare;
        }

        /// <summary>
        /// Takes the caller's dictionary, not a copy, then repaints the tree marks and the grid for
        /// the current selection.
        /// </summary>
        public void SetAreaSettingPopup(Dictionary<Guid, string> previousHitmap)
        {
            dicHitmap = previousHitmap;

            SetTreeNode();
        }

        /// <summary>
        /// A red background marks each camera with a stored area, the same marking ApplyDicHitmap
        /// keeps up after each edit.
        /// </summary>
        private void SetTreeNode()
        {
            SetSelectedMode();

            foreach (TreeViewItem childItem in tree.Items)
            {
                if (dicHitmap.ContainsKey(((Item)childItem.Tag).FQID.ObjectId))
                {
                    childItem.Background = Brushes.Red;
                }
                else
                {
                    childItem.Background = Brushes.Transparent;
                }
            }
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SetSelectedMode();
        }

        /// <summary>
        /// Clears the grid first so the previous camera's cells never show. With no selection it
        /// disables the three buttons and hides both image and canvas.
        /// </summary>
        private void SetSelectedMode()
        {
            HiddenCanvasRect();

            TreeViewItem selectedTreeViewItem = tree.SelectedItem as TreeViewItem;
            if (selectedTreeViewItem == null)
            {
                btnToggleAdd.IsEnabled = false;
                btnToggleDelete.IsEnabled = false;
                btnDeleteAll.IsEnabled = false;

                m_thumbnailImage.Visibility = Visibility.Hidden;
                canvas.Visibility = Visibility.Hidden;

                return;
            }

            Guid id = ((Item)selectedTreeViewItem.Tag).FQID.ObjectId;

            btnToggleAdd.IsEnabled = true;
            btnToggleDelete.IsEnabled = true;
            btnDeleteAll.IsEnabled = true;

            // Each newly chosen camera starts in add mode.
            BtnToggleAdd_Click(null, null);

            m_thumbnailImage.Visibility = Visibility.Visible;
            canvas.Visibility = Visibility.Visible;

            SetSnapshot();

            // A camera without an entry keeps the empty grid left by HiddenCanvasRect.
            if (dicHitmap.ContainsKey(id) == true)
            {
                SetSearchMaskRect(dicHitmap[id]);
            }
        }

        /// <summary>
        /// Saves the grid shown now for the given camera node. If any cell is visible, the encoded
        /// string is stored or replaced; if none is, the entry is removed. A null node, meaning no
        /// selection, does nothing and raises no event.
        /// </summary>
        private void ApplyDicHitmap(TreeViewItem applyItem)
        {
            if (applyItem != null)
            {
                Guid id = ((Item)applyItem.Tag).FQID.ObjectId;

                if (GetCanvasHasRect() == true)
                {
                    applyItem.Background = Brushes.Red;

                    if (dicHitmap.ContainsKey(id) == true)
                    {
                        dicHitmap[id] = GetCanvasStrHitmap();
                    }
                    else
                    {
                        // At most four cameras keep areas; a fifth is refused, and its tree node and
                        // cells are cleared again, as nothing is stored for it.
                        if (dicHitmap.Count == 4)
                        {
                            MessageBox.Show(LanguageInstance.GetText("IDS_CMS_AREA_SETTING_MAX"));
                            applyItem.Background = Brushes.Transparent;
                            HiddenCanvasRect();
                        }
                        else
                        {
                            dicHitmap.Add(id, GetCanvasStrHitmap());
                        }
                    }
                }
                else
                {
                    applyItem.Background = Brushes.Transparent;

                    if (dicHitmap.ContainsKey(id) == true)
                    {
                        dicHitmap.Remove(id);
                    }
                }

                // Reached in every non-null case, including a refused fifth camera.
                Random random = new Random();
                HitmapChangedEvent(random.Next(10000).ToString());
            }
        }

        /// <summary>
        /// Converts the resource bitmap to a WPF image by saving it as BMP into memory and decoding
        /// that stream.
        /// </summary>
        private void InitDefaultImage()
        {
            System.Drawing.Bitmap defaultImage = Resource1.img_disconnect;

            BitmapImage resultImage = new BitmapImage();
            using (MemoryStream memory = new MemoryStream())
            {
                defaultImage.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Position = 0;

                resultImage.BeginInit();
                resultImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole stream inside EndInit, so the image stays valid after
                // the using block disposes the MemoryStream.
                resultImage.CacheOption = BitmapCacheOption.OnLoad;
                resultImage.UriSource = null;
                resultImage.StreamSource = memory;
                resultImage.EndInit();
            }

            defaultImage.Dispose();
            defaultImage = null;

            // Freezing makes the image read-only and usable from any thread.
            resultImage.Freeze();

            m_defaultImage = resultImage;
        }

        /// <summary>
        /// Runs on a worker thread. For each camera it asks for the frame at or before one minute
        /// ago at 640 by 480. It keeps the placeholder when no frame comes back or the frame is
        /// empty.
        /// </summary>
        private void InitdicSnapshot()
        {
            // The loop enumerates a copy, so writing dicSnapshot values inside it does not disturb
            // the enumeration.
            Dictionary<Item, ImageSource> oneTimeCopy = new Dictionary<Item, ImageSource>(dicSnapshot);
            foreach (KeyValuePair<Item, ImageSource> item in oneTimeCopy)
            {
                JPEGVideoSource videoSource = new JPEGVideoSource(item.Key);
                videoSource.Init(640, 480);
                JPEGData jpegData = videoSource.GetAtOrBefore(DateTime.UtcNow.AddMinutes(-1)) as JPEGData;
                videoSource.Close();

                if (jpegData == null || jpegData.Bytes.Length == 0)
                {
                    dicSnapshot[item.Key] = m_defaultImage;
                    continue;
                }

                BitmapImage bitmapImage = new BitmapImage();
                using (MemoryStream memory = new MemoryStream(jpegData.Bytes))
                {
                    memory.Position = 0;

                    bitmapImage.BeginInit();
                    bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.UriSource = null;
                    bitmapImage.StreamSource = memory;
                    bitmapImage.EndInit();
                }
                // Freezing lets the UI thread show an image decoded on this worker thread.
                bitmapImage.Freeze();

                dicSnapshot[item.Key] = bitmapImage;
            }
        }

        /// <summary>
        /// Leaves the current source when the item has no entry; any exception falls back to the
        /// placeholder.
        /// </summary>
        private void SetSnapshot()
        {
            try
            {
                TreeViewItem selectedTreeViewItem = tree.SelectedItem as TreeViewItem;
                if (selectedTreeViewItem == null)
                    return;

                if (dicSnapshot.ContainsKey((Item)selectedTreeViewItem.Tag) == true)
                {
                    m_thumbnailImage.Source = dicSnapshot[(Item)selectedTreeViewItem.Tag];
                }
            }
            catch (Exception)
            {
                m_thumbnailImage.Source = m_defaultImage;
            }
        }

        /// <summary>
        /// The mode lives in the buttons' Tag strings, "true" for the active one; Canvas_MouseDown
        /// and Canvas_MouseUp read them.
        /// </summary>
        private void BtnToggleAdd_Click(object sender, RoutedEventArgs e)
        {
            btnToggleAdd.Tag = "true";
            btnToggleDelete.Tag = "false";
        }

        private void BtnToggleDelete_Click(object sender, RoutedEventArgs e)
        {
            btnToggleDelete.Tag = "true";
            btnToggleAdd.Tag = "false";
        }

        /// <summary>
        /// Clears all cells only on OK but applies either way. After Cancel the unchanged grid is
        /// stored again and the event still fires. After OK no cell is visible, so ApplyDicHitmap
        /// removes the camera's entry.
        /// </summary>
        private void BtnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LanguageInstance.GetText("IDS_CMS_AREA_DELETE_ALL"), LanguageInstance.GetText("IDS_CMS_DELETE_ALL"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                HiddenCanvasRect();
            }
            
            ApplyDicHitmap(tree.SelectedItem as TreeViewItem);
        }

        /// <summary>
        /// Builds all 512 cells once, hidden, sized from canvas.Width and Height, so
        /// InitializeComponent must have run first. Later code only toggles their visibility.
        /// </summary>
        private void InitSearchMaskRect()
        {
            for (int i = 0; i < GridWidthSize; i++)
            {
                for (int j = 0; j < GridHeightSize; j++)
                {
                    Rectangle rect = new Rectangle();
                    rect.Width = canvas.Width / GridWidthSize;
                    rect.Height = canvas.Height / GridHeightSize;
                    rect.Stroke = Brushes.LightSkyBlue;
                    rect.Fill = Brushes.LightSkyBlue;
                    rect.Opacity = 0.5;

                    rect.Visibility = Visibility.Hidden;

                    Canvas.SetLeft(rect, i * canvas.Width / GridWidthSize);
                    Canvas.SetTop(rect, j * canvas.Height / GridHeightSize);

                    canvas.Children.Add(rect);
                    searchRect[i, j] = rect;
                }
            }
        }

        /// <summary>
        /// Shows cell (i, j) when bit i, counted from the high end, is set in row word j. Column 0
        /// tests 0x80000000 and column 31 tests 0x00000001. Only the first 16 row words are read.
        /// </summary>
        private void SetSearchMaskRect(string strHitmap)
        {
            ObjHitmap32x32 tempObjHitmap32x32 = new ObjHitmap32x32();
            tempObjHitmap32x32.SetBase64(strHitmap);

            uint tempBit = 0x80000000;
            for (int j = 0; j < GridHeightSize; j++)
            {
                for (int i = 0; i < GridWidthSize; i++)
                {
                    searchRect[i, j].Visibility = ((tempObjHitmap32x32.lstHitmap[j] & (tempBit >> i)) != 0) ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Empties the grid on a camera change, which also makes GetCanvasHasRect return false.
        /// </summary>
        private void HiddenCanvasRect()
        {
            for (int i = 0; i < GridWidthSize; i++)
            {
                for (int j = 0; j < GridHeightSize; j++)
                {
                    searchRect[i, j].Visibility = Visibility.Hidden;
                }
            }
        }

        private bool GetCanvasHasRect()
        {
            for (int i = 0; i < GridWidthSize; i++)
            {
                for (int j = 0; j < GridHeightSize; j++)
                {
                    if (searchRect[i, j].Visibility == Visibility.Visible) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes each visible cell to SetBoxForClient as the one-cell box from (i, j) to (i + 1, j
        /// + 1), then returns the encoded result.
        /// </summary>
        private string GetCanvasStrHitmap()
        {
            ObjHitmap32x32 tempObjHitmap32x32 = new ObjHitmap32x32();
            for (int i = 0; i < GridWidthSize; i++)
            {
                for (int j = 0; j < GridHeightSize; j++)
                {
                    if (searchRect[i, j].Visibility == Visibility.Visible)
                    {
                        tempObjHitmap32x32.SetBoxForClient(i, j, i + 1, j + 1);
                    }
                }
            }

            return tempObjHitmap32x32.GetBase64();
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores presses while neither mode is active.
            if (btnToggleAdd.Tag.ToString() == "false" && btnToggleDelete.Tag.ToString() == "false") return;

            _mouseIsDown = true;
            startPoint = e.GetPosition(this.canvas);
            // Snaps the rectangle to the pressed cell, so a click without a move covers that cell.
            Canvas_MouseMove(sender, e);
        }

        /// <summary>
        /// Snaps the drag to the 20 by 30 pixel cell lines, rounding outward from the start point
        /// so both end cells are covered. E.g. dragging X from 45 to 87 gives 40 and 100, a width
        /// of 60 covering columns 2 to 4. Dragging back from 87 to 45 gives 100 and 40, and the
        /// left edge is the smaller value, 40.
        /// </summary>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseIsDown == false) return;

            movePoint = e.GetPosition(this.canvas);
            int pointLX = 0;
            int pointRX = 0;
            if (startPoint.X <= movePoint.X)
            {
                pointLX = (int)(Math.Floor(startPoint.X / 20) * 20);
                pointRX = (int)(Math.Ceiling(movePoint.X / 20) * 20);
            }
            else
            {
                pointLX = (int)(Math.Ceiling(startPoint.X / 20) * 20);
                pointRX = (int)(Math.Floor(movePoint.X / 20) * 20);
            }

            int pointLY = 0;
            int pointRY = 0;
            if (startPoint.Y <= movePoint.Y)
            {
                pointLY = (int)(Math.Floor(startPoint.Y / 30) * 30);
                pointRY = (int)(Math.Ceiling(movePoint.Y / 30) * 30);
            }
            else
            {
                pointLY = (int)(Math.Ceiling(startPoint.Y / 30) * 30);
                pointRY = (int)(Math.Floor(movePoint.Y / 30) * 30);
            }

            moveRectangle.Width = Math.Abs(pointRX - pointLX);
            moveRectangle.Height = Math.Abs(pointRY - pointLY);
            // A zero size, when both points sit on the same cell line, is widened to one cell.
            if (moveRectangle.Width == 0) moveRectangle.Width = 20;
            if (moveRectangle.Height == 0) moveRectangle.Height = 30;
            moveRectangle.Visibility = Visibility.Visible;

            if (pointLX <= pointRX)
            {
                Canvas.SetLeft(moveRectangle, pointLX);
            }
            else
            {
                Canvas.SetLeft(moveRectangle, pointRX);
            }

            if (pointLY <= pointRY)
            {
                Canvas.SetTop(moveRectangle, pointLY);
            }
            else
            {
                Canvas.SetTop(moveRectangle, pointRY);
            }
        }

        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_mouseIsDown == false) return;
            bool isAdd = btnToggleAdd.Tag.ToString() == "true";
            // Turns the snapped rectangle back into cell indexes, with the end exclusive: left 40
            // and width 60 give 40/20 = 2 up to 100/20 = 5, so columns 2, 3 and 4.
            int startIndexX = (int)Canvas.GetLeft(moveRectangle) / 20;
            int endIndexX = (int)(Canvas.GetLeft(moveRectangle) + moveRectangle.Width) / 20;
            int startIndexY = (int)Canvas.GetTop(moveRectangle) / 30;
            int endIndexY = (int)(Canvas.GetTop(moveRectangle) + moveRectangle.Height) / 30;
            for (int i = startIndexX; i < endIndexX; i++)
            {
                for (int j = startIndexY; j < endIndexY; j++)
                {
                    if (isAdd == true)
                    {
                        searchRect[i, j].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        searchRect[i, j].Visibility = Visibility.Hidden;
                    }
                }
            }
            _mouseIsDown = false;
            moveRectangle.Visibility = Visibility.Hidden;

            // Stores the edited grid for the selected camera only after the drag has ended.
            ApplyDicHitmap(tree.SelectedItem as TreeViewItem);
        }

        /// <summary>
        /// A release outside the canvas never reaches Canvas_MouseUp. Re-entering with the button
        /// up drops that drag without applying it.
        /// </summary>
        private void Canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                _mouseIsDown = false;
                moveRectangle.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Can be called again to reload the three button texts.
        /// </summary>
        public void SetLanguage()
        {
            tblAdd.Text = LanguageInstance.GetText("IDS_CMS_ADD");
            tblDelete.Text = LanguageInstance.GetText("IDS_CMS_DELETE");
            tblDeleteAll.Text = LanguageInstance.GetText("IDS_CMS_DELETE_ALL");
        }
    }
}
