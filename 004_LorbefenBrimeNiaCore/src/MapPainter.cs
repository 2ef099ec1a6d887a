/*
 * Paints a data source's map layers in one of two ways: on a reusable BackgroundWorker for the
 * screen, or synchronously through PaintShapes, and both ways run Loop. RepaintAsync starts the
 * worker. If a paint is already running, it saves the new request, cancels the running paint, and
 * lets the completion handler start the saved request. Loop walks each visible layer and shape
 * record, runs the data source and layer hooks, applies thematic or layer pen and brush styles,
 * and draws labels. It calls IsPaintCanceled as it goes, so a worker paint can refresh the control
 * or stop. The completion handler disposes the graphics and region handed to RepaintAsync and
 * notifies the control on its own thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;

namespace Lorbefen.BrimeNia.Core
{
	#region Map Painter class

	public class MapPainter
	{
		#region Constructors/Destructors

		/// <summary>
		/// Receives Invalidate calls on progress and the completion callbacks; it may be null, and
		/// every use checks for that.
		/// </summary>
		private ThreadNotifierControl _Control;
		private GraphicMaster _GraphicMaster;

		public MapPainter(GraphicMaster graphicMaster, ThreadNotifierControl control)
		{
			_GraphicMaster = graphicMaster;
			_Control = control;
		}

		#endregion

		#region Properties
		
		public bool IsRunning
		{
			// True only while this painter's own worker is busy. A synchronous Loop on a fresh
			// painter sees false, which is how Loop and IsPaintCanceled tell a background screen
			// paint from the other cases.
			get { return _BackgroundWorker != null && _BackgroundWorker.IsBusy; }
		}
		#endregion

		#region Methods
		
		public void Stop()
		{
			// Cancellation is requested only from a foreground thread, such as the UI thread. A
			// call from the worker or a pool thread returns without doing anything. CancelAsync
			// only raises CancellationPending, which Loop notices the next time it calls
			// IsPaintCanceled.
			if (System.Threading.Thread.CurrentThread.IsBackground)
				return;

			lock (Globals.locker)
			{
				if (!IsRunning)
					return;
				
				_BackgroundWorker.CancelAsync();
			}
		}

		private BackgroundWorker _BackgroundWorker;

		/// <summary>
		/// Set when IsPaintCanceled sees a pending cancellation, or through ref by the data
		/// source's timer and print-progress callbacks. Once true, IsPaintCanceled keeps returning
		/// true until Loop or RepaintAsync clears it.
		/// </summary>
		private bool _Canceled = false;

		/// <summary>
		/// Holds the newest request that arrived while a paint was running. The completion handler
		/// replays it once.
		/// </summary>
		private PaintParams _RestartPaintParams;

		public void RepaintAsync(Grapher grapher, RectReal mapArea, Graphics graphics, Region region)
		{
			lock (Globals.locker)
			{
				// Cleared first, so a request that starts at once drops any queued restart, and a
				// busy worker keeps only the latest request.
				_RestartPaintParams = null;

				if (IsRunning)
				{
					// The data source and selection are read now, when the request arrives, not
					// later when the restart runs.
					_RestartPaintParams = new PaintParams(mapArea, _GraphicMaster.DataSource, graphics, grapher, _GraphicMaster.Selection, PrintMode.All, region);
					Stop();
					return;
				}

				// The worker and its three handlers are created only once and then reused, so
				// later calls check IsBusy on the same instance.
				if (_BackgroundWorker == null)
				{
					_BackgroundWorker = new BackgroundWorker();
					_BackgroundWorker.WorkerReportsProgress = true;
					_BackgroundWorker.WorkerSupportsCancellation = true;

					_BackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorker_ProgressChanged);
					_BackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
					_BackgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
				}

				_Canceled = false;
                System.Threading.Thread.Sleep(10);
				_BackgroundWorker.RunWorkerAsync(new PaintParams(mapArea, _GraphicMaster.DataSource, graphics, grapher, _GraphicMaster.Selection, PrintMode.All, region));
			}

		}

		/// <summary>
		/// Runs after Loop returns on the worker. The InvokeRequired checks cover the case where
		/// this handler runs off the control's thread.
		/// </summary>
		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// RepaintAsync takes ownership of the graphics and region it is given, and they are
			// disposed here. Callers must not dispose them or use them after the call.
			if (_PaintParams.Graphics != null)
			{
				_PaintParams.Graphics.Dispose();
				_PaintParams.Graphics = null;
			}

			if (_PaintParams.Region != null)
			{
				_PaintParams.Region.Dispose();
				_PaintParams.Region = null;
			}

			if (_Control != null)
			{
				if (_Control.InvokeRequired)
				{
					_Control.BeginInvoke(new ControlInvoker(_GraphicMaster.EndRepaint));
					_Control.BeginInvoke(new ControlInvoker(_Control.OnRepaintAsyncCompleted));
				}
				else
				{
					_GraphicMaster.EndRepaint();
					_Control.OnRepaintAsyncCompleted();
				}
			}

			// A request saved while this paint was running starts now. RepaintAsync clears the
			// saved request before it starts, so the request is replayed only once.
			if (_RestartPaintParams != null)
			{
				RepaintAsync(_RestartPaintParams.Grapher, _RestartPaintParams.MapArea, _RestartPaintParams.Graphics, _RestartPaintParams.Region);
			}
		}

		private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Raised by ReportProgress in IsPaintCanceled. Invalidating the control shows the
			// partly drawn map. The progress value is ignored.
			if (_Control != null)
			{
				if (_Control.InvokeRequired)
				{
					_Control.BeginInvoke(new ControlInvoker(DoRefresh));
				}
				else
				{
					_Control.Invalidate();
				}
			}

		}

		/// <summary>
		/// Counts the shape records visited since the last refresh, timer call or print-progress
		/// report, including records that were skipped.
		/// </summary>
		private int _DrawCount;

		private void DoRefresh()
		{
			_Control.Invalidate();
		}

		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Loop's result becomes e.Cancel. Loop also returns true when there is nothing to
			// draw.
			e.Cancel = Loop(e.Argument);
		}
		#endregion

		#region Paint

		/// <summary>
		/// Carries the inputs of one paint. Graphics and Region are settable so the completion
		/// handler can clear them after disposing them.
		/// </summary>
		public class PaintParams
		{
			private BackgroundWorker _BackgroundWorker;
			private RectReal _MapArea;
			private DataSource _DataSource;
			private Graphics _Graphics;
			private Grapher _Grapher;
			private Selection _Selection;
			private PrintMode _PrintMode;
			private Region _Region;
			
			public PaintParams(RectReal mapArea, DataSource dataSource, Graphics graphics, Grapher grapher, Selection selection, PrintMode printMode, Region region)
			{
				_MapArea = mapArea;
				_DataSource = dataSource;
				_Grapher = grapher;
				_Graphics = graphics;
				_Selection = selection;
				_PrintMode = printMode;
				_Region = region;
			}

			public BackgroundWorker BackgroundWorker
			{
				get { return _BackgroundWorker; }
				set { _BackgroundWorker = value; }
			}

			public RectReal MapArea
			{
				get { return _MapArea; }
			}
			
			public DataSource DataSource
			{
				get { return _DataSource; }
			}

			public Graphics Graphics
			{
				get { return _Graphics; }
				set { _Graphics = value; }
			}

			public Grapher Grapher
			{
				get { return _Grapher; }
			}

			public Selection Selection
			{
				get { return _Selection; }
			}

			public PrintMode PrintMode
			{
				get { return _PrintMode; }
			}

			public Region Region
			{
				get { return _Region; }
				set { _Region = value; }
			}
		}

		/// <summary>
		/// The parameters of the paint in progress. Loop sets them, and IsPaintCanceled and the
		/// completion handler read them.
		/// </summary>
		private PaintParams _PaintParams;

		private bool IsPaintCanceled()
		{
			// Shared check that Loop calls after shapes and after each layer. It ends the paint,
			// or every refreshFrequency records it refreshes the screen or gives the data source a
			// timer callback.
			if (_Canceled) return true;

			// A RefreshFrequency of 0 or less falls back to 5000. For example, with 0, the 5001st
			// record since the last reset triggers ReportProgress and resets _DrawCount to 0.
			long refreshFrequency = (_PaintParams.DataSource.RefreshFrequency > 0 ? _PaintParams.DataSource.RefreshFrequency : 5000);

			if (IsRunning)
			{
				// On the worker, a pending CancelAsync wins over the refresh and latches
				// _Canceled.
				bool cancel = _BackgroundWorker.CancellationPending;

				if (cancel)
				{
					_Canceled = true;
					return true;
				}

				if (refreshFrequency > 0 && _DrawCount > refreshFrequency)
				{
					_BackgroundWorker.ReportProgress(_DrawCount); //force refresh
					_DrawCount = 0;
				}
			}
			else if (_IsTimerDefined && _DrawCount > refreshFrequency)
			{
				// Synchronous screen paint with a timer: the data source's repaint timer callback
				// can cancel the paint by setting the flag through ref.
				_PaintParams.DataSource.OnRepaintTimer(ref _Canceled);
				if (_Canceled) return true;
				_DrawCount = 0;
			}
			return false;
		}

		/// <summary>
		/// Returns true when the paint was canceled or there was nothing to draw. It also stores
		/// the parameters in _PaintParams for IsPaintCanceled.
		/// </summary>
		public bool Loop(object obj)
		{
			PaintParams paintParams;

			paintParams = (PaintParams)obj;

			_PaintParams = paintParams;

			DataSource dataSource = paintParams.DataSource;
			Selection selection = paintParams.Selection;
			PrintMode printMode = paintParams.PrintMode;
            
			// The raw refresh frequency, without IsPaintCanceled's 5000 default, so the timer is
			// enabled only when the data source sets a frequency above 1.
			long freq = dataSource.RefreshFrequency;
			long totalDraw = 0;
			int selectionLayerIndex = 0;

			bool addPoint = false;
			bool aLayerIsSelected;
			bool layerIsSelected;
			bool continuePaint;
			bool callBeforePaintShape, callBeforePaintShapeLayerMethod;
			bool callAfterPaintShape, callAfterPaintShapeLayerMethod;
			bool userSetSymbolHeight;
			bool createdPen, createdBrush = false;

			double layerSymbolHeightInRealCoords = 0;
			FillStyle layerFillStyle = FillStyle.None;
			Layer layer;
			RectReal visualWindow;
			Grapher grapher = paintParams.Grapher;
			Graphics graphics = paintParams.Graphics;
			Region region = paintParams.Region;

			// Nothing to draw yet: an empty, closed or missing data source, or an empty visual
			// window, counts as canceled.
			if (dataSource == null || dataSource.Layers.Count == 0 || !dataSource.IsOpened || grapher.CurrentParams.VisualWindow.IsEmpty() ) return true;

			visualWindow = grapher.CurrentParams.VisualWindow;

			//if used for drawing on the screen, supports cancel, time refresh etc.
			bool isRenderingToScreenOrFromPrinter = !grapher.IsPrinter;

			callBeforePaintShape = dataSource.OnIsBeforePaintShape();
			callAfterPaintShape = dataSource.OnIsAfterPaintShape();
			
			// The timer applies only to a synchronous screen paint, because a worker paint
			// refreshes through ReportProgress instead.
			_IsTimerDefined = (!IsRunning && isRenderingToScreenOrFromPrinter && freq > 1 && dataSource.OnIsRepaintTimer());

			// Printing counts the rows of the opened layers up front, so progress can be given as
			// a percentage.
			if (!isRenderingToScreenOrFromPrinter)
			{
				//forward-only progress counter, does not include layer prepare time
				totalDraw = 0;

				for (int i = 0; i < dataSource.Layers.Count; i++)
				{
					layer = dataSource.Layers[i];
					int rc = layer.GetRowCount();

					if (!layer.IsOpened || rc == 0)
						continue;

					totalDraw += rc;
				}
                
				dataSource.OnPrintBegin();
			}

			dataSource.OnBeforePaintLayers(paintParams.MapArea, graphics, grapher);
			// One reusable shape object for each registered shape index, created on first use and
			// refilled by LoadShape for every record of that kind across all layers.
			BaseShape[] shapes = new BaseShape[Globals.RegisteredShapes.Count]; 
			aLayerIsSelected = (selection != null ? selection.Count > 0 : false);

			_DrawCount = 0;

			try
			{
				_Canceled = false;

				for (int i = 0; i < dataSource.Layers.Count; i++)
				{
					layer = dataSource.Layers[i];

					// Layers that are closed, hidden, or outside their own or their thematics'
					// zoom range are skipped before any hook runs.
					if (!layer.IsOpened || !layer.Visible || !layer.IsInZoomRange(grapher) || !layer.Thematics.IsInZoomRange(grapher))
						continue;

					if (layer.IsOwnerDraw)
					{
						// An owner-drawn layer is painted only by the data source, and only when
						// the data source opts in. The rest of the per-layer work is skipped.
						if (dataSource.OnIsOwnerDrawLayerPaint()) dataSource.OnOwnerDrawLayerPaint(layer, grapher, graphics, paintParams.MapArea);
						continue;
					}

					if (layer.OnIsBeforePaintLayer())
					{
						continuePaint = true;
						layer.OnBeforePaintLayer(grapher, graphics, paintParams.MapArea, ref continuePaint);
						if (!continuePaint)
						{
							continue;
						}
					}

					// -1 means the layer has no entry in the selection. It is used as an index
					// only when layerIsSelected is true.
					selectionLayerIndex = -1;
					if (aLayerIsSelected)
					{
						selectionLayerIndex = selection.IndexOf(layer);
						layerIsSelected = (selectionLayerIndex >= 0);
					}
					else
					{
						layerIsSelected = false;
					}

					IShapeEnumerator it = layer.GetEnumerator();

					Pen customPen = null;

					Brush customBrush = null;

					createdPen = false;

					// Labels are drawn only if a renderer exists and Prepare returns true.
					bool callLabelerPrepare = layer.LabelRenderer.HasRenderer(grapher);

					if (callLabelerPrepare)
					{
                        callLabelerPrepare = layer.LabelRenderer.Prepare(grapher, graphics, visualWindow, it);
					}

					// Thematic renderers replace the layer's own pen and brush. The layer pen and
					// brush are built once per layer only when no thematic renderer applies.
					bool callThemePrepare = layer.Thematics.HasRenderers(grapher);

					if (callThemePrepare)
					{
						layer.Thematics.Prepare(layer, grapher, graphics, visualWindow, it);
					}
					else
					{ //layer pen color
						
						if (layer.UsePen)
						{
							customPen = new Pen(layer.PenColor, layer.PenWeight);
							createdPen = true;
						}

						//layer fill color
						if (layer.UseBrush)
						{
							if (layer.SetBrushTransparent)
							{
								customBrush = null;
								layerFillStyle = FillStyle.None;
							}
							else
							{
								customBrush = new SolidBrush(layer.BrushColor);
								layerFillStyle = FillStyle.Solid;
							}
							createdPen = true;
						}
					}

					callBeforePaintShapeLayerMethod = layer.OnIsBeforePaintShape();

					callAfterPaintShapeLayerMethod = layer.OnIsAfterPaintShape();
                    
					//layer symbol height
					userSetSymbolHeight = (layer.OverrideSymbolHeight > 0.0f);
					// Converted from points to real Y units once per layer, and applied below only
					// to place shapes.
					if (userSetSymbolHeight)
					{
						layerSymbolHeightInRealCoords = grapher.PointsToRealY(layer.OverrideSymbolHeight);
					}

					// The enumerator is limited to the map area, and the filter is removed in the
					// finally block.
					it.SetGraphicFilter(paintParams.MapArea, true);

					it.Reset();
					try
					{
						while (it.MoveNext())
						{
							// Deleted or off-screen records still count toward _DrawCount, so
							// cancellation and refresh are checked even where nothing is drawn.
							if (it.IsDeleted || !Globals.IsRectVisible(it.Bounds, paintParams.MapArea))
							{
								_DrawCount++;
								if (isRenderingToScreenOrFromPrinter && IsPaintCanceled())
								{
									break;
								}
								continue;
							}

							int oid = it.Oid;

                            // Selection-based print filters apply only when printing. A screen
                            // paint always draws every shape.
                            if (!isRenderingToScreenOrFromPrinter && printMode != PrintMode.All)
                            {
                                if (printMode == PrintMode.Selection)
                                {
                                    if (!layerIsSelected || !selection[selectionLayerIndex].IsSelected(oid))
										continue;
                                }
                                else if (printMode == PrintMode.ExcludeSelection)
                                {
                                    if (layerIsSelected && selection[selectionLayerIndex].IsSelected(oid))
                                        continue;
                                }
                            }

							int shapeIndex = it.ShapeIndex;

							// The first record of a kind fixes the shape object's initial point
							// count through CreateShape.
							if (shapes[shapeIndex] == null)
							{
								shapes[shapeIndex] = Globals.CreateShape(shapeIndex, it.NumPoints);
							}

							BaseShape shape = shapes[shapeIndex];

							it.LoadShape(shape);

							// Selected shapes get the selection mode only on screen, so a printed
							// map draws them normally.
							ShapeDrawMode shapeMode = 
							  (isRenderingToScreenOrFromPrinter 
							  && layerIsSelected 
							  && selection.Count>0
							  && selection[selectionLayerIndex].IsSelected(oid) ? ShapeDrawMode.Selection : ShapeDrawMode.Normal);


							// The data source hook can veto drawing this shape. A vetoed shape
							// still counts toward _DrawCount and the cancel check.
							if (callBeforePaintShape)
							{
								continuePaint = true;

								dataSource.OnBeforePaintShape(
									layer,
									oid,
									shape,
									grapher,
									graphics,
									paintParams.MapArea,
									shapeMode,
									ref continuePaint);

								if (!continuePaint)
								{													
									_DrawCount++;
									if (isRenderingToScreenOrFromPrinter && IsPaintCanceled())
									{
										break;
									}

                                    continue;
								}
							}

							if (callBeforePaintShapeLayerMethod)
							{
								continuePaint = true;

								layer.OnBeforePaintShape(
									layer,
									oid,
									shape,
									grapher,
									graphics,
									paintParams.MapArea,
									shapeMode,
									ref continuePaint
									);

								if (!continuePaint)
								{													
									_DrawCount++;
									if (isRenderingToScreenOrFromPrinter && IsPaintCanceled())
									{
										break;
									}

                                    continue;
								}
							}

							if (userSetSymbolHeight)
							{
								if (shape is PlaceShape) 
								{
									shape.SymbolStyle.Height = layerSymbolHeightInRealCoords;
								}
							}

							// Normal, unselected shapes with a style go to the thematic renderers.
							// Selected shapes and shapes without a style use the shape's own Draw.
							if (shapeMode == ShapeDrawMode.Normal && callThemePrepare && (shape.PenStyle != null || shape.BrushStyle != null || shape.SymbolStyle != null))
							{
								layer.Thematics.DrawShapeToRenderers(layer, oid, shape, grapher, graphics, visualWindow, region, shapeMode);
							}
							else
							{

								if (shapeMode == ShapeDrawMode.Normal && createdPen==true)
								{

									// user pen
									addPoint = false;
									// The layer pen is lent only to a shape that has no custom pen
									// of its own, and addPoint records that it was lent.
									if (layer.UsePen)
									{ //layer pen color
										if (shape.PenStyle != null)
										{
											if (shape.PenStyle.CustomPen == null)
											{
												shape.PenStyle.CustomPen = customPen; //pen;
												addPoint = true;
											}
										}
									}

									createdBrush = false;
									//user brush
									if (layer.UseBrush)
									{ //layer fill color
										if (shape.BrushStyle != null)
										{
											if (shape.BrushStyle.CustomBrush == null)
											{
												shape.BrushStyle.CustomBrush = customBrush;
												shape.BrushStyle.Style = layerFillStyle;
												createdBrush = true;
											}
										}
									}
								}

								Bitmap img = null;

								// Image shapes are drawn against the map area, and all other
								// shapes against the visual window.
								shape.Draw(grapher, ref img, graphics, (shape is ImageShape ? paintParams.MapArea : visualWindow), region, shapeMode);

								// cleanup
								if (shapeMode == ShapeDrawMode.Normal && createdPen==true)
								{
									// The lent layer pen and brush are detached here, before the
									// disposal step below, so they survive for the next shapes.
									// They are disposed once per layer in the finally block.
									if (addPoint)
									{
										shape.PenStyle.CustomPen = null;
									}

									if (createdBrush)
									{
										shape.BrushStyle.CustomBrush = null; 
									}
								}
							}

							//layer text
							if (callLabelerPrepare)
							{
								layer.LabelRenderer.Draw(oid, shape, grapher, graphics, visualWindow, region, shapeMode);
							}

							// Any custom pen or brush still on the shape at this point was not
							// lent by the layer, so it is disposed after every drawn shape.
							if (shape.PenStyle != null)
							{
								if (shape.PenStyle.CustomPen != null)
								{
									shape.PenStyle.CustomPen.Dispose();
									shape.PenStyle.CustomPen = null;
								}
							}

							if (shape.BrushStyle != null)
							{
								if (shape.BrushStyle.CustomBrush != null)
								{
									shape.BrushStyle.CustomBrush.Dispose();
									shape.BrushStyle.CustomBrush = null;
								}
							}

							if (callAfterPaintShape)
							{
								dataSource.OnAfterPaintShape(layer, oid, shape, grapher, graphics, paintParams.MapArea, shapeMode);
							}

							if (callAfterPaintShapeLayerMethod)
							{
								layer.OnAfterPaintShape(layer, oid, shape, grapher, graphics, paintParams.MapArea, shapeMode);
							}                            

							_DrawCount++;

							if (isRenderingToScreenOrFromPrinter)
							{
								if (IsPaintCanceled())
								{
									break;
								}
							}
							else
							{
								// Printing reports progress every PrintFrequency drawn records.
								// For example, with 100 drawn and totalDraw 400, pct = 100 * 100 /
								// 400 = 25, capped at 100.
								if (dataSource.OnIsPrintProgress()
									&& _DrawCount >= dataSource.PrintFrequency)
								{
									int pct = (int)Math.Min(100, ((_DrawCount * 100.0D) / totalDraw));

									_Canceled = false;
									dataSource.OnPrintProgress(pct, ref _Canceled);
									// Returning here still runs both finally blocks, so the layer
									// is unprepared and OnPrintEnd is called.
									if (_Canceled) return true;
									_DrawCount = 0;
								}
							}

						}

					}
					finally
					{
						// Runs even when the record loop breaks or returns, so every prepare call
						// and layer pen or brush gets its matching cleanup.
						it.CancelFilter();

						if (layer.OnIsAfterPaintLayer())
						{
							layer.OnAfterPaintLayer(grapher, graphics, paintParams.MapArea);
						}

						if (callLabelerPrepare)
						{
							layer.LabelRenderer.UnPrepare(grapher, graphics, visualWindow);
						}

						if (callThemePrepare)
						{
							layer.Thematics.UnPrepare(layer, grapher, graphics, visualWindow);
						}

						if (createdPen)
						{
							if (customPen != null) customPen.Dispose();
							if (customBrush != null) customBrush.Dispose();
						}
					}

					// Checked after each layer as well, so a cancellation also stops the paint
					// between layers.
					if (IsPaintCanceled())
					{
						break;
					}
				}
			}
			finally
			{

				if (isRenderingToScreenOrFromPrinter)
				{
					// The grid is drawn on screen unless the worker is being canceled. A
					// synchronous paint always draws it.
					if (!IsRunning || ( IsRunning && !_BackgroundWorker.CancellationPending) )
					{ 
						_GraphicMaster.OnDrawGrid(graphics, visualWindow);
					}
				}

				dataSource.OnAfterPaintLayers(paintParams.MapArea, graphics, grapher);

				if (!isRenderingToScreenOrFromPrinter)
				{
					dataSource.OnPrintEnd();
				}
			}
			return _Canceled;
		}

		private bool _IsTimerDefined;

		public void PaintShapes(RectReal mapArea, DataSource dataSource, Graphics graphics, Grapher grapher, Selection selection, PrintMode printMode, Region region)
		{
			// A painter of its own keeps the paint params, draw count and cancel flag of a
			// background screen paint that is still running.
			new MapPainter(_GraphicMaster, _Control).Loop(new PaintParams(mapArea, dataSource, graphics, grapher, selection, printMode, region));
		}
		#endregion

	}
	#endregion
	
}
