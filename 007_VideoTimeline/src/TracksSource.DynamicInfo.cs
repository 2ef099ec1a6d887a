/*
 * Prepares a timeline for output by filling in dynamic values, and builds the browser-side
 * JavaScript runtime from embedded resources. ReplaceDynamicInfo walks each live, enabled item on
 * every track. It resolves bound field names and bracketed expressions through OnSolveExpression
 * and draws random transitions where items ask for them. Each change is written back to storage,
 * and the previous value is logged in _RestoreList. GetBaseJavascriptEngine chooses resource lists
 * by the overlapped flag and HasParticles and hands them to AppendJsFiles, which streams each
 * resource line by line, drops // comments, expands a marker line into canvas drawing code and
 * appends everything to one StringBuilder. GetScriptResource strips comments from a single
 * resource in the same way and returns it as a string.
 */
namespace VideoTimeline {
	using Guid = System.Guid;
	using Math = System.Math;
	using Lorbefen.BrimeNia.Core;
	using Lorbefen.BrimeNia.WinForms;
	using VideoTimeline.FlintSharp;
	using VideoTimeline.MediaDraw.Shapes;
	using VideoTimeline.TrackItems;
	using VideoTimeline.TracksCore;
	using VideoTimeline.Transitions;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.IO;
	using System.Text;
	using System;

	public partial class TracksSource {

		/// <summary>
		/// Items are changed in place and persisted through storage.UpdateTrackItem, so the
		/// substituted values become part of the stored timeline, and _RestoreList is the only
		/// record of what was there before. Each entry pairs the track and storage Oid with a
		/// SavedInfoType that says how SavedData is to be read: a shape list, a transition value, a
		/// text, or a full subtitle snapshot.
		/// </summary>
		public void ReplaceDynamicInfo(Grapher grapher) {
			MediaTextExShape textShape;
			MediaImageShape imageShape;
			bool solved;
			string dialog;
			string source;
			string text;
			string oldValue;
			int index;
			int closeIndex;
			TrackItem item;
			bool changed;
			TrackSavedInfo info;
			// Cleared first so the list describes only the changes made by this call; calling
			// again discards the records of the previous call.
			this._RestoreList.Clear();
			// Tracks are visited from the last index down to zero, and items within a track in
			// enumerator order, so restore entries are appended in that order.
			int trackIndex = this.Tracks.Count - 1;
			while (trackIndex >= 0) {
				Track track = this.Tracks[trackIndex];
				using (TrackItemStorageEnumerator enumerator = track.GetTrackItemStorageEnumerator()) {
					foreach (TrackItemStorage storage in enumerator) {
						// Deleted slots, items that fail to load and disabled items are left
						// untouched and produce no restore entry.
						if (!storage.IsDeleted) {
							item = storage.LoadTrackItem();
							if ((item != null) && item.Enabled) {
								if (item is AnimatorTrackItem) {
									AnimatorTrackItem animatorItem = item as AnimatorTrackItem;
									// SavedData starts as an empty list that SolveCadExpressions
									// fills with the shape values it replaces; the entry is stored
									// and the item persisted only when that call reports a change.
									info = new TrackSavedInfo {
										Track = track,
										Oid = storage.Oid,
										SavedData = new List<ShapeSavedInfo>(),
										SavedInfoType = TracksSource.SavedInfoType.ShapeSavedInfoList
									};
									changed = this.SolveCadExpressions(animatorItem.Cad, grapher, info);
									if (changed) {
										storage.UpdateTrackItem(item);
										this._RestoreList.Add(info);
									}
								} else if (item is VideoAudioTrackItem) {
									// Only the first child of the combined item is inspected. Its
									// transitions are changed through that child, but the outer
									// item is what gets written back to storage.
									VideoTrackItem videoItem = ((VideoAudioTrackItem)item).TrackItems[0] as VideoTrackItem;
									if (videoItem.ApplyRandomTransitionAtStart) {
										// The current start transition is captured before it is
										// overwritten, so the entry holds the value chosen by the
										// user rather than the random one.
										info = new TrackSavedInfo {
											Track = track,
											Oid = storage.Oid,
											SavedInfoType = TracksSource.SavedInfoType.TransitionStart,
											SavedData = videoItem.TransitionStart
										};
										this._RestoreList.Add(info);
										Array effects = Enum.GetValues(typeof(TransEffects));
										// Adding one keeps the lowest enum value out of the draw,
										// while the highest value is the upper bound passed to
										// Utils.RandomInt; for members valued 0 through 5 the
										// bounds would be 1 and 5.
										int minEffect = (int)Enumerable.Cast<TransEffects>(effects).Min<TransEffects>() + 1;
										int maxEffect = (int)Enumerable.Cast<TransEffects>(effects).Max<TransEffects>();
										videoItem.TransitionStart = (TransEffects)Utils.RandomInt(minEffect, maxEffect);
										storage.UpdateTrackItem(item);
									}
									// Start and end are handled independently, so an item flagged
									// for both gets two restore entries and two storage updates.
									if (videoItem.ApplyRandomTransitionAtEnd) {
										info = new TrackSavedInfo {
											Track = track,
											Oid = storage.Oid,
											SavedInfoType = TracksSource.SavedInfoType.TransitionEnd,
											SavedData = videoItem.TransitionEnd
										};
										this._RestoreList.Add(info);
										Array effects = Enum.GetValues(typeof(TransEffects));
										int minEffect = (int)Enumerable.Cast<TransEffects>(effects).Min<TransEffects>() + 1;
										int maxEffect = (int)Enumerable.Cast<TransEffects>(effects).Max<TransEffects>();
										videoItem.TransitionEnd = (TransEffects)Utils.RandomInt(minEffect, maxEffect);
										storage.UpdateTrackItem(item);
									}
								} else if (item is ImageTrackItem) {
									ImageTrackItem imageItem = item as ImageTrackItem;
									imageShape = imageItem.ImageShape;
									// An empty FieldName means the image is not bound. Otherwise
									// the current ImageName is the starting value that
									// OnSolveExpression may replace through its ref parameter.
									if (!string.IsNullOrEmpty(imageShape.FieldName)) {
										text = imageShape.ImageName;
										this.OnSolveExpression(imageShape.FieldName, ref text, out solved);
										// Nothing changes unless the expression was solved; then
										// the old name goes into the entry before the new one is
										// assigned and persisted.
										if (solved) {
											info = new TrackSavedInfo {
												Track = track,
												Oid = storage.Oid,
												SavedInfoType = TracksSource.SavedInfoType.Text,
												SavedData = imageShape.ImageName
											};
											this._RestoreList.Add(info);
											imageShape.ImageName = text;
											storage.UpdateTrackItem(item);
										}
									}
									// Image items go through the same random transition steps as
									// video items, after any image-name substitution above.
									if (imageItem.ApplyRandomTransitionAtStart) {
										info = new TrackSavedInfo {
											Track = track,
											Oid = storage.Oid,
											SavedInfoType = TracksSource.SavedInfoType.TransitionStart,
											SavedData = imageItem.TransitionStart
										};
										this._RestoreList.Add(info);
										Array effects = Enum.GetValues(typeof(TransEffects));
										int minEffect = (int)Enumerable.Cast<TransEffects>(effects).Min<TransEffects>() + 1;
										int maxEffect = (int)Enumerable.Cast<TransEffects>(effects).Max<TransEffects>();
										imageItem.TransitionStart = (TransEffects)Utils.RandomInt(minEffect, maxEffect);
										storage.UpdateTrackItem(item);
									}
									if (imageItem.ApplyRandomTransitionAtEnd) {
										info = new TrackSavedInfo {
											Track = track,
											Oid = storage.Oid,
											SavedInfoType = TracksSource.SavedInfoType.TransitionEnd,
											SavedData = imageItem.TransitionEnd
										};
										this._RestoreList.Add(info);
										Array effects = Enum.GetValues(typeof(TransEffects));
										int minEffect = (int)Enumerable.Cast<TransEffects>(effects).Min<TransEffects>() + 1;
										int maxEffect = (int)Enumerable.Cast<TransEffects>(effects).Max<TransEffects>();
										imageItem.TransitionEnd = (TransEffects)Utils.RandomInt(minEffect, maxEffect);
										storage.UpdateTrackItem(item);
									}
								} else if (item is AudioTrackItem) {
									AudioTrackItem audioItem = item as AudioTrackItem;
									// Same binding scheme as images: FieldName selects the
									// expression, and FileName is the value that is replaced and
									// recorded.
									if (!string.IsNullOrEmpty(audioItem.FieldName)) {
										text = audioItem.FileName;
										this.OnSolveExpression(audioItem.FieldName, ref text, out solved);
										if (solved) {
											info = new TrackSavedInfo {
												Track = track,
												Oid = storage.Oid,
												SavedInfoType = TracksSource.SavedInfoType.Text,
												SavedData = audioItem.FileName
											};
											this._RestoreList.Add(info);
											audioItem.FileName = text;
											storage.UpdateTrackItem(item);
										}
									}
								} else if (item is MultilineTextTrackItem) {
									textShape = ((MultilineTextTrackItem)item).TextShape;
									// A non-empty BindingText serves as the template; otherwise
									// the shape's own Text is scanned for bracketed expressions.
									dialog = !string.IsNullOrEmpty(textShape.BindingText) ? textShape.BindingText : ((TextShape)textShape).Text;
									// source stays untouched and drives the search, while
									// replacements go into dialog, so substituted text never
									// shifts or adds bracket positions. Example: in "Hi [name]
									// from [city]" the first pass finds index 3 and closeIndex 8,
									// giving "[name]", and the next search starts at 9 and finds
									// 15.
									source = dialog;
									changed = false;
									index = source.IndexOf("[");
									while (index >= 0) {
										closeIndex = source.IndexOf("]", index + 1);
										// An opening bracket with no closing bracket after it ends
										// the scan, and the rest of the text is left as it is.
										if (closeIndex < 0) {
											break;
										}
										// The brackets themselves are part of the expression
										// handed to OnSolveExpression. With nested openers such as
										// "[a[b]", the whole span from the first "[" to the first
										// "]" is taken.
										oldValue = source.Substring(index, (closeIndex - index) + 1);
										text = oldValue;
										this.OnSolveExpression(oldValue, ref text, out solved);
										if (solved) {
											// Replace swaps every occurrence of the expression in
											// dialog, so a placeholder repeated in the text takes
											// the first result everywhere.
											dialog = dialog.Replace(oldValue, text);
											changed = true;
										}
										index = source.IndexOf("[", closeIndex + 1);
									}
									if (changed) {
										// The entry stores the shape's Text, not the BindingText
										// template, because Text is the property overwritten
										// below.
										info = new TrackSavedInfo {
											Track = track,
											Oid = storage.Oid,
											SavedInfoType = TracksSource.SavedInfoType.Text,
											SavedData = ((TextShape)textShape).Text
										};
										this._RestoreList.Add(info);
										// The shape is resized for the new text with the grapher
										// before Text is assigned.
										textShape.AdjustSize(grapher, dialog);
										((TextShape)textShape).Text = dialog;
										storage.UpdateTrackItem(item);
									}
								} else if (item is SubtitlesTrackItem) {
									// updated records whether any subtitle changed and so whether
									// the item must be stored; saved ensures only one snapshot
									// entry is made per item however many subtitles change.
									bool updated = false;
									bool saved = false;
									foreach (Subtitle subtitle in ((SubtitlesTrackItem)item).Subtitles) {
										dialog = subtitle.Dialog;
										source = dialog;
										changed = false;
										index = source.IndexOf("[");
										while (index >= 0) {
											closeIndex = source.IndexOf("]", index + 1);
											if (closeIndex < 0) {
												break;
											}
											oldValue = source.Substring(index, (closeIndex - index) + 1);
											text = oldValue;
											this.OnSolveExpression(oldValue, ref text, out solved);
											if (solved) {
												dialog = dialog.Replace(oldValue, text);
												changed = true;
											}
											index = source.IndexOf("[", closeIndex + 1);
										}
										if (changed) {
											// The snapshot copies Start, End and Dialog of every
											// subtitle before the first assignment below. It
											// therefore holds the original dialogs of all entries,
											// including the one about to change.
											if (!saved) {
												saved = true;
												info = new TrackSavedInfo {
													Track = track,
													Oid = storage.Oid,
													SavedInfoType = TracksSource.SavedInfoType.Subtitles
												};
												Subtitles subtitles = new Subtitles();
												info.SavedData = subtitles;
												foreach (Subtitle original in ((SubtitlesTrackItem)item).Subtitles) {
													Subtitle copy = new Subtitle {
														Start = original.Start,
														End = original.End,
														Dialog = original.Dialog
													};
													subtitles.Add(copy);
												}
												this._RestoreList.Add(info);
											}
											subtitle.Dialog = dialog;
											updated = true;
										}
									}
									if (updated) {
										storage.UpdateTrackItem(item);
									}
								} else if (item is TextToSpeechTrackItem) {
									TextToSpeechTrackItem speechItem = (TextToSpeechTrackItem)item;
									// Speech items use the same template choice and bracket scan
									// as multiline text, but store and replace Text directly
									// without any resizing.
									dialog = !string.IsNullOrEmpty(speechItem.BindingText) ? speechItem.BindingText : speechItem.Text;
									source = dialog;
									changed = false;
									index = source.IndexOf("[");
									while (index >= 0) {
										closeIndex = source.IndexOf("]", index + 1);
										if (closeIndex < 0) {
											break;
										}
										oldValue = source.Substring(index, (closeIndex - index) + 1);
										text = oldValue;
										this.OnSolveExpression(oldValue, ref text, out solved);
										if (solved) {
											dialog = dialog.Replace(oldValue, text);
											changed = true;
										}
										index = source.IndexOf("[", closeIndex + 1);
									}
									if (changed) {
										info = new TrackSavedInfo {
											Track = track,
											Oid = storage.Oid,
											SavedInfoType = TracksSource.SavedInfoType.Text,
											SavedData = speechItem.Text
										};
										this._RestoreList.Add(info);
										speechItem.Text = dialog;
										storage.UpdateTrackItem(item);
									}
								}
							}
						}
					}
				}
				trackIndex--;
			}
		}

		/// <summary>
		/// Returns one concatenated script: core types, shapes, events and track items, then one
		/// transition script, the image filter parameters, and finally the particle scripts when
		/// present. The output follows the list order, so moving a name moves its code within the
		/// result.
		/// </summary>
		public StringBuilder GetBaseJavascriptEngine(bool overlapped) {
			string str = "VideoTimeline.Resources.Html5Canvas";
			string[] names = new string[] { 
				str + ".buzz.buzz.js",
				str + ".Base.js",
				str + ".Point.js",
				str + ".Bounds.js",
				str + ".Rectangle.js",
				str + ".Size.js",
				str + ".BezierPoint.js",
				str + ".BitmapFilter.js",
				str + ".PenStyle.js",
				str + ".GradParams.js",
				str + ".BrushStyle.js",
				str + ".FontStyle.js",
				str + ".GalleryItem.js",
				str + ".MatrixReal.js",
				str + ".Grapher.js",
				str + ".Layer.js",
				str + ".TextDropShadow.js",
				str + ".TextGlow.js",
				str + ".Vector.js",
				str + ".Cad.js",
				str + ".Globals.js",
				str + ".Spectroscope.js",
				str + ".Shapes.BaseShape.js",
				str + ".Shapes.OpenedShape.js",
				str + ".Shapes.ClosedShape.js",
				str + ".Shapes.TextShape.js",
				str + ".Shapes.PolylineShape.js",
				str + ".Shapes.PolygonShape.js",
				str + ".Shapes.AnimationPathShape.js",
				str + ".Shapes.RectangleShape.js",
				str + ".Shapes.AnimatorShape.js",
				str + ".Shapes.ArcShape.js",
				str + ".Shapes.AreaGuideShape.js",
				str + ".Shapes.EllipseShape.js",
				str + ".Shapes.EllipseGuideShape.js",
				str + ".Shapes.ImageShape.js",
				str + ".Shapes.ImageWarpShape.js",
				str + ".Shapes.GifShape.js",
				str + ".Shapes.PolygonGuideShape.js",
				str + ".Shapes.PolylineGuideShape.js",
				str + ".Shapes.SplineShape.js",
				str + ".Events.EventBase.js",
				str + ".Events.EventAnimate.js",
				str + ".Events.EventClipRegion.js",
				str + ".Events.EventChangeProperty.js",
				str + ".Events.EventHide.js",
				str + ".Events.EventHideLayer.js",
				str + ".Events.EventMove.js",
				str + ".Events.EventMoveToLayer.js",
				str + ".Events.EventRotate.js",
				str + ".Events.EventScale.js",
				str + ".Events.EventShow.js",
				str + ".Events.EventShowLayer.js",
				str + ".Events.EventTransformToAreaGuide.js",
				str + ".Events.EventTransformToPolygonGuide.js",
				str + ".Events.EventTypewriterText.js",
				str + ".Events.EventZoomSequence.js",
				str + ".Events.EventParticles.js",
				str + ".TrackItems.BaseTrackItem.js",
				str + ".TrackItems.AnimatorTrackItem.js",
				str + ".TrackItems.AudioTrackItem.js",
				str + ".TrackItems.GifTrackItem.js",
				str + ".TrackItems.ImageTrackItem.js",
				str + ".TrackItems.SubtitlesTrackItem.js",
				str + ".TrackItems.TextTrackItem.js",
				str + ".TrackItems.VideoTrackItem.js",
				str + ".TracksSource.js"
			 };
			// A true overlapped selects TransitionEffects.js and false selects
			// TransitionEffectsEmpty.js, so exactly one transition script is included either way.
			string[] transitionNames = !overlapped ? new string[] {
				str + ".TrackItems.TransitionEffectsEmpty.js"
			 } : new string[] {
				str + ".TrackItems.TransitionEffects.js"
			 };
			string[] filterNames = new string[] {
				str + ".ImageFilters.MotionBlurParams.js",
				str + ".ImageFilters.ChromaKeyParams.js"
			 };
			// Particle scripts are included only when HasParticles returns true; otherwise the
			// array is empty and nothing of it is appended.
			string[] particleNames = this.HasParticles() ? new string[] { 
				str + ".Particles.Actions.Accelerate.js", str + ".Particles.Actions.Age.js", str + ".Particles.Actions.AntiGravity.js", str + ".Particles.Actions.ApproachNeighbours.js", str + ".Particles.Actions.BoundingBox.js", str + ".Particles.Actions.Collide.js", str + ".Particles.Actions.ColorChange.js", str + ".Particles.Actions.ColorRotate.js", str + ".Particles.Actions.DeathOffScreen.js", str + ".Particles.Actions.DeathSpeed.js", str + ".Particles.Actions.DeathZone.js", str + ".Particles.Actions.Explosion.js", str + ".Particles.Actions.Fade.js", str + ".Particles.Actions.Friction.js", str + ".Particles.Actions.GravityWell.js", str + ".Particles.Actions.Jet.js", str + ".Particles.Actions.LinearDrag.js", str + ".Particles.Actions.MatchRotateVelocity.js", str + ".Particles.Actions.MatchVelocity.js", str + ".Particles.Actions.MinimumDistance.js", str + ".Particles.Actions.MouseAntiGravity.js", str + ".Particles.Actions.MouseGravity.js", str + ".Particles.Actions.Move.js", str + ".Particles.Actions.MutualGravity.js", str + ".Particles.Actions.ParticleAction.js", 
				str + ".Particles.Actions.QuadraticDrag.js", str + ".Particles.Actions.RandomDrift.js", str + ".Particles.Actions.Rotate.js", str + ".Particles.Actions.RotateToDirection.js", str + ".Particles.Actions.RotationalFriction.js", str + ".Particles.Actions.RotationalLinearDrag.js", str + ".Particles.Actions.RotationalQuadraticDrag.js", str + ".Particles.Actions.Scale.js", str + ".Particles.Actions.SpeedLimit.js", str + ".Particles.Actions.TargetColor.js", str + ".Particles.Actions.TargetRotateVelocity.js", str + ".Particles.Actions.TargetScale.js", str + ".Particles.Actions.TargetVelocity.js", str + ".Particles.Actions.TurnAwayFromMouse.js", str + ".Particles.Actions.TurnTowardsMouse.js", str + ".Particles.Actions.TurnTowardsPoint.js", str + ".Particles.Actions.TweenPosition.js", str + ".Particles.Actions.TweenToZone.js", str + ".Particles.Actions.ZonedAction.js", str + ".Particles.Activities.Activity.js", str + ".Particles.Activities.FollowMouse.js", str + ".Particles.Activities.MoveEmitter.js", str + ".Particles.Activities.RotateEmitter.js", str + ".Particles.Activities.UpdateOnFrame.js", str + ".Particles.Counters.Blast.js", str + ".Particles.Counters.PerformanceAdjusted.js", str + ".Particles.Counters.Pulse.js", str + ".Particles.Counters.SineCounter.js", 
				str + ".Particles.Counters.Steady.js", str + ".Particles.Counters.TimePeriod.js", str + ".Particles.Counters.ZeroCounter.js", str + ".Particles.Counters.ImageCounter.js", str + ".Particles.Easing.Back.js", str + ".Particles.Easing.Bounce.js", str + ".Particles.Easing.Circular.js", str + ".Particles.Easing.Cubic.js", str + ".Particles.Easing.EasingFunction.js", str + ".Particles.Easing.Elastic.js", str + ".Particles.Easing.Exponential.js", str + ".Particles.Easing.Linear.js", str + ".Particles.Easing.Quadratic.js", str + ".Particles.Easing.Quartic.js", str + ".Particles.Easing.Quintic.js", str + ".Particles.Easing.Sine.js", str + ".Particles.Emitters.Emitter.js", str + ".Particles.EnergyEasing.EnergyBack.js", 
				str + ".Particles.EnergyEasing.EnergyEasingFunction.js", str + ".Particles.EnergyEasing.EnergyBounce.js", str + ".Particles.EnergyEasing.EnergyCircular.js", str + ".Particles.EnergyEasing.EnergyCubic.js", str + ".Particles.EnergyEasing.EnergyElastic.js", str + ".Particles.EnergyEasing.EnergyExponential.js", str + ".Particles.EnergyEasing.EnergyLinear.js", str + ".Particles.EnergyEasing.EnergyQuadratic.js", str + ".Particles.EnergyEasing.EnergyQuartic.js", str + ".Particles.EnergyEasing.EnergyQuintic.js", str + ".Particles.EnergyEasing.EnergySine.js", str + ".Particles.Initializers.AlphaInit.js", str + ".Particles.Initializers.ColorInit.js", str + ".Particles.Initializers.ColorRotateInit.js", str + ".Particles.Initializers.Initializer.js", 
				str + ".Particles.Initializers.Lifetime.js", str + ".Particles.Initializers.Position.js", str + ".Particles.Initializers.PositionAbsolute.js", str + ".Particles.Initializers.RotateVelocity.js", str + ".Particles.Initializers.Rotation.js", str + ".Particles.Initializers.Rotation.js", str + ".Particles.Initializers.ScaleInit.js", str + ".Particles.Initializers.Velocity.js", str + ".Particles.Counters.Blast.js", str + ".Particles.Counters.PerformanceAdjusted.js", str + ".Particles.Counters.Pulse.js", str + ".Particles.Counters.SineCounter.js", str + ".Particles.Counters.Steady.js", str + ".Particles.Counters.TimePeriod.js", str + ".Particles.Counters.ZeroCounter.js", str + ".Particles.Particles.Particle.js", str + ".Particles.Particles.ParticleCreator.js", str + ".Particles.Renderer.js", 
				str + ".Particles.Utils.js", str + ".Particles.Zones.BitmapDataZone.js", str + ".Particles.Zones.DiscSectorZone.js", str + ".Particles.Zones.DiscZone.js", str + ".Particles.Zones.LinearRectangleZone.js", str + ".Particles.Zones.LineZone.js", str + ".Particles.Zones.MultiZone.js", str + ".Particles.Zones.PointZone.js", str + ".Particles.Zones.RectangleZone.js"
			 } : new string[0];
			StringBuilder sb = new StringBuilder();
			this.AppendJsFiles(names, sb);
			this.AppendJsFiles(transitionNames, sb);
			this.AppendJsFiles(filterNames, sb);
			if (particleNames.Length > 0) {
				this.AppendJsFiles(particleNames, sb);
			}
			return sb;
		}

		/// <summary>
		/// Names with no matching manifest resource are skipped without error. Lines are read one
		/// at a time and rejoined with Environment.NewLine, so the output does not keep the
		/// resource's own line endings.
		/// </summary>
		private void AppendJsFiles(string[] names, StringBuilder sb) {
			Assembly assembly = typeof(TracksSource).Assembly;
			foreach (string resourceName in names) {
				string name = resourceName;
				Stream manifestResourceStream = assembly.GetManifestResourceStream(name);
				if (manifestResourceStream != null) {
					StreamReader reader = new StreamReader(manifestResourceStream);
					string data;
					while ((data = reader.ReadLine()) != null) {
						// A line holding the marker has it replaced by canvas code that saves the
						// context, draws two fixed strings in bold 12px text, one right-aligned
						// near the bottom right and one left-aligned near the top left, and then
						// restores the context. The offset Math.floor(12 * 96 / 72.0) + 2
						// evaluates to 18 pixels, the 12-point size converted at 96 over 72 plus a
						// two-pixel margin.
						if (data.IndexOf("//<watermark>", StringComparison.CurrentCultureIgnoreCase) >= 0) {
							StringBuilder builder = new StringBuilder();
							builder.Append(string.Format("\r\n    this.ctx.save();\r\n    this.ctx.textBaseLine = 'bottom';\r\n    this.ctx.textAlign = 'right';\r\n    this.ctx.font = 'bold 12px Arial';\r\n    this.ctx.fillStyle = 'rgba(255,255,255,0.8)';\r\n    this.ctx.fillText('{0}', this.canvas.width-2, this.canvas.height-(Math.floor(12 * 96 / 72.0)+2));\r\n    this.ctx.textBaseLine = 'top';\r\n    this.ctx.textAlign = 'left';\r\n    this.ctx.fillText('{1}',2,Math.floor(12 * 96 / 72.0)+2);\r\n    this.ctx.restore();\r\n", WebUtils.EncodeJsString("visit us: www.vendor.example", true), WebUtils.EncodeJsString("Canvas Animator Studio Evaluation Version", true)));
							data = data.Replace("//<watermark>", builder.ToString());
						}
						// Everything from the first "//" onward is dropped. A line starting with
						// "//" is skipped, as is one whose code part is only whitespace; for
						// example "  x = 1; // set" becomes "x = 1;". Lines without "//" keep
						// their indentation, and blank lines pass through.
						int index = data.IndexOf("//");
						if (index >= 0) {
							if (index > 0) {
								data = data.Substring(0, index).Trim();
								if (string.IsNullOrEmpty(data)) {
									continue;
								}
							} else {
								continue;
							}
						}
						sb.Append(data + Environment.NewLine);
					}
					// Two extra line breaks separate each resource from the next one in the
					// output.
					sb.Append(Environment.NewLine + Environment.NewLine);
					manifestResourceStream.Close();
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Reads one embedded resource with the same comment stripping as AppendJsFiles, but with
		/// no marker expansion, and ends it with a single newline. A missing resource yields an
		/// empty string rather than an error.
		/// </summary>
		private string GetScriptResource(string resname) {
			Assembly assembly = typeof(TracksSource).Assembly;
			Stream manifestResourceStream = assembly.GetManifestResourceStream(resname);
			if (manifestResourceStream == null) {
				return string.Empty;
			}
			StreamReader reader = new StreamReader(manifestResourceStream);
			StringBuilder builder = new StringBuilder();
			string data;
			while ((data = reader.ReadLine()) != null) {
				int index = data.IndexOf("//");
				if (index >= 0) {
					if (index > 0) {
						data = data.Substring(0, index).Trim();
						if (string.IsNullOrEmpty(data)) {
							continue;
						}
					} else {
						continue;
					}
				}
				builder.Append(data + Environment.NewLine);
			}
			builder.Append(Environment.NewLine);
			manifestResourceStream.Close();
			reader.Close();
			return builder.ToString();
		}
	}
}
