using System;
using System.Collections.Generic;
using System.Linq;
using Shared;

namespace Marketing.Html5Canvas
{
    partial class Frm_CreateHtml5CanvasMarketing
    {
        /// <summary>
        /// For each enabled, repeatable item on any track, adds one copy per campaign image after
        /// the first, shifted in time by whole periods. The original item stays in place for image
        /// 1. Example: the items span 2s to 7s, so the period is 5s; with 3 images an item starting
        /// at 3s gets copies at 8s and 13s.
        /// </summary>
        private void RepeatTrackItems(Lorbefen.BrimeNia.Core.Grapher grapher)
        {
            // These three lists run in parallel: index i names the track, the item and the item's
            // storage Oid. The Oid lets the original item be written back in place.
            List<VideoTimeline.TracksCore.Track> clonedTracks = new List<VideoTimeline.TracksCore.Track>();
            List<VideoTimeline.TrackItems.BaseTrackItem> clonedItems = new List<VideoTimeline.TrackItems.BaseTrackItem>();
            List<int> containers = new List<int>();

            // Tracks are walked from last to first, and that order fixes the order of the parallel
            // lists.
            for (int k = tracksSource.Tracks.Count - 1; k >= 0; k--)
            {
                VideoTimeline.TracksCore.Track track = tracksSource.Tracks[k];
                using (VideoTimeline.TracksCore.TrackItemStorageEnumerator enumerator = track.GetTrackItemStorageEnumerator())
                {
                    foreach (VideoTimeline.TracksCore.TrackItemStorage itemStorage in enumerator)
                    {
                        // Deleted storages still show up in the enumeration and are skipped here.
                        if (itemStorage.IsDeleted)
                        {
                            continue;
                        }
                        VideoTimeline.TrackItems.BaseTrackItem trackItem = itemStorage.LoadTrackItem() as VideoTimeline.TrackItems.BaseTrackItem;
                        if (trackItem == null || !trackItem.Enabled || !trackItem.Repeatable)
                            continue;

                        clonedTracks.Add(track);
                        clonedItems.Add(trackItem);
                        containers.Add(itemStorage.Oid);
                    }
                }
            }
            // With nothing repeatable there is nothing to do. Min and Max would also throw on the
            // empty list.
            if (clonedItems.Count == 0)
                return;
            TimeSpan min = clonedItems.Min( rItem => rItem.TrackStart);
            // The period starts at the earliest item that is neither audio nor animator, so an
            // earlier soundtrack or animation does not lengthen it. When only audio and animator
            // items repeat, their starts count.
            if (clonedItems.Count > 1)
            { 
                 var anrarray = clonedItems.Where(item => !(item is VideoTimeline.TrackItems.AudioTrackItem) &&
                    !(item is VideoTimeline.TrackItems.AnimatorTrackItem))
                    .ToList();
                 if (anrarray.Count() > 0)
                 {
                     min = anrarray.Min(item => item.TrackStart);
                 }
            }
            // The period ends at the latest end of any repeatable item, audio and animators
            // included.
            TimeSpan max = clonedItems.Max(item => item.TrackStart + item.Duration);
            TimeSpan duration = max - min;
            for (int i = 0; i < clonedItems.Count; i++)
            {
                VideoTimeline.TrackItems.BaseTrackItem item = clonedItems[i];

                // Each kind of item below gets copies for j = 1 to Images.Count - 1. With 0 or 1
                // image no copy is made and the originals are left unchanged.
                if (item is VideoTimeline.TrackItems.AnimatorTrackItem)
                {
                    VideoTimeline.TrackItems.AnimatorTrackItem animator = (VideoTimeline.TrackItems.AnimatorTrackItem)item;
                    for (int j = 1; j < SelectedCampaign.Images.Count; j++)
                    {
                        VideoTimeline.TrackItems.AnimatorTrackItem clone = item.Clone() as VideoTimeline.TrackItems.AnimatorTrackItem;
                        int addIndex = clonedTracks[i].AddTrackItem(clone);
                        TimeSpan animatorDuration = animator.Duration;
                        // Copy j starts j periods after its original. With a 5s period, copy 2 is
                        // moved by 10s.
                        TimeSpan time = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * j);
                        // Copy j shows image number j + 1, because the original keeps number 1.
                        this.UpdateCadShapes( clone.Cad, grapher, j + 1);
                       
                        clone.TrackStart = animator.TrackStart + time;
                        clone.TrackEnd = animator.TrackStart + time + animatorDuration;
                        clone.UpdateBounds();
                        clonedTracks[i].UpdateTrackItem(addIndex, clone);

                        // Only on the last copy is the original set to image 1 and stored back
                        // under its Oid. This step runs only when there are at least 2 images.
                        if (j == SelectedCampaign.Images.Count - 1)
                        { 
                            this.UpdateCadShapes(animator.Cad, grapher, 1);
                            clonedTracks[i].UpdateTrackItem(containers[i], animator);
                        }
                    }
                }
                else if (item is VideoTimeline.TrackItems.ImageTrackItem)
                {
                    VideoTimeline.TrackItems.ImageTrackItem imageItem = (VideoTimeline.TrackItems.ImageTrackItem)item;
                    VideoTimeline.MediaDraw.Shapes.MediaImageShape imageShape = imageItem.ImageShape;
                    // Only images whose field name contains imageFieldFilter (ignoring case) are
                    // repeated. Every other image appears once.
                    if (string.IsNullOrEmpty(imageShape.FieldName) || imageShape.FieldName.IndexOf(this.imageFieldFilter, StringComparison.CurrentCultureIgnoreCase) < 0)
                    { 
                        continue;
                    }
                    for (int j = 1; j < SelectedCampaign.Images.Count; j++)
                    {
                        VideoTimeline.TrackItems.ImageTrackItem clone = item.Clone() as VideoTimeline.TrackItems.ImageTrackItem;
                        int addIndex = clonedTracks[i].AddTrackItem(clone);
                        TimeSpan imageDuration = imageItem.Duration;
                        // The copy's field name carries the image number j + 1.
                        clone.FieldName = string.Format(StringResources.ReadString(44847), j + 1);
                        TimeSpan time = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * j);
                        clone.TrackStart = imageItem.TrackStart + time;
                        clone.TrackEnd = imageItem.TrackStart + time + imageDuration;
                        clone.UpdateBounds();
                       
                        clonedTracks[i].UpdateTrackItem(addIndex, clone);
                        if (j == SelectedCampaign.Images.Count - 1)
                        {
                            // The original is renamed for number 1 and written back under its Oid
                            // once, after the last copy.
                            imageItem.FieldName = string.Format(StringResources.ReadString(44886), 1);
                            clonedTracks[i].UpdateTrackItem(containers[i], imageItem);
                        }

                    }
                }
                else if (item is VideoTimeline.TrackItems.AudioTrackItem)
                {
                    VideoTimeline.TrackItems.AudioTrackItem audioItem = (VideoTimeline.TrackItems.AudioTrackItem)item;
                    // Audio copies are only moved in time. The original is never written back.
                    for (int j = 1; j < SelectedCampaign.Images.Count; j++)
                    {
                        VideoTimeline.TrackItems.AudioTrackItem clone = item.Clone() as VideoTimeline.TrackItems.AudioTrackItem;
                        int addIndex = clonedTracks[i].AddTrackItem(clone);
                        TimeSpan audioSpan = audioItem.Duration;
                        TimeSpan time = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * j);
                        clone.TrackStart = audioItem.TrackStart + time;
                        clone.TrackEnd = audioItem.TrackStart + time + audioSpan;
                        clone.UpdateBounds();
                        clonedTracks[i].UpdateTrackItem(addIndex, clone);
                    }
                }
                else if (item is VideoTimeline.TrackItems.MultilineTextTrackItem)
                {
                    VideoTimeline.TrackItems.MultilineTextTrackItem textTrackItem = (VideoTimeline.TrackItems.MultilineTextTrackItem)item;
                    VideoTimeline.MediaDraw.Shapes.MediaTextExShape textObj = textTrackItem.TextShape;
                    for (int j = 1; j < SelectedCampaign.Images.Count; j++)
                    {
                        VideoTimeline.TrackItems.MultilineTextTrackItem clone = item.Clone() as VideoTimeline.TrackItems.MultilineTextTrackItem;
                        int addIndex = clonedTracks[i].AddTrackItem(clone);
                        TimeSpan time = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * j);

                        // Each placeholder found in the original text becomes the number j + 1 in
                        // the copy. When both placeholders are present, both replacements land on
                        // the same copy.
                        if (textObj.Text.IndexOf(this.localizedText5, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan textSpan = item.Duration;

                            clone.TextShape.Text = clone.TextShape.Text.Replace(this.localizedText5, string.Format(StringResources.ReadString(44739), j + 1));
                            clone.TrackStart = item.TrackStart + time;
                            clone.TrackEnd = item.TrackStart + time + textSpan;
                            clone.UpdateBounds();
                            clonedTracks[i].UpdateTrackItem(addIndex, clone);
                        }
                        if (textObj.Text.IndexOf(this.localizedText6, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan textSpan = item.Duration;

                            clone.TextShape.Text = clone.TextShape.Text.Replace(this.localizedText6, string.Format(StringResources.ReadString(44786), j + 1));
                            clone.TrackStart = item.TrackStart + time;
                            clone.TrackEnd = item.TrackStart + time + textSpan;
                            clone.UpdateBounds();
                            clonedTracks[i].UpdateTrackItem(addIndex, clone);
                        }
                        // After the last copy, the original's placeholders are replaced with fixed
                        // texts and the original is stored back under its Oid.
                        if (j == SelectedCampaign.Images.Count - 1)
                        {
                            if (textObj.Text.IndexOf(this.localizedText5, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                textObj.Text = textObj.Text.Replace(this.localizedText5, StringResources.ReadString(44921));
                            }
                            if (textObj.Text.IndexOf(this.localizedText6, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                textObj.Text = textObj.Text.Replace(this.localizedText6, StringResources.ReadString(44964));
                            }

                            clonedTracks[i].UpdateTrackItem(containers[i], textTrackItem);
                        }
                    }
                }
                else if (item is VideoTimeline.TrackItems.SubtitlesTrackItem)
                {
                    VideoTimeline.TrackItems.SubtitlesTrackItem txTrackItem = (VideoTimeline.TrackItems.SubtitlesTrackItem)item;
                    // Subtitle copies are only moved in time, with their text unchanged.
                    for (int j = 1; j < SelectedCampaign.Images.Count; j++)
                    {
                        VideoTimeline.TrackItems.SubtitlesTrackItem clone = item.Clone() as VideoTimeline.TrackItems.SubtitlesTrackItem;
                        int addIndex = clonedTracks[i].AddTrackItem(clone);
                        TimeSpan textSpan = txTrackItem.Duration;
                        TimeSpan time = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * j);
                        clone.TrackStart = txTrackItem.TrackStart + time;
                        clone.TrackEnd = txTrackItem.TrackStart + time + textSpan;
                        clone.UpdateBounds();
                        clonedTracks[i].UpdateTrackItem(addIndex, clone);
                    }
                }
                else if (item is VideoTimeline.TrackItems.TextToSpeechTrackItem)
                {
                    VideoTimeline.TrackItems.TextToSpeechTrackItem txTrackItem = (VideoTimeline.TrackItems.TextToSpeechTrackItem)item;
                    // Same placeholder handling as for multiline text, except that the original's
                    // text is never rewritten.
                    for (int j = 1; j < SelectedCampaign.Images.Count; j++)
                    {
                        VideoTimeline.TrackItems.TextToSpeechTrackItem clone = item.Clone() as VideoTimeline.TrackItems.TextToSpeechTrackItem;
                        int addIndex = clonedTracks[i].AddTrackItem(clone);
                        TimeSpan time = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * j);
                        if (txTrackItem.Text.IndexOf(this.localizedText5, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan textSpan = item.Duration;
                            clone.Text = clone.Text.Replace(this.localizedText5, string.Format(StringResources.ReadString(44739), j + 1));
                            clone.TrackStart = item.TrackStart + time;
                            clone.TrackEnd = item.TrackStart + time + textSpan;
                            clone.UpdateBounds();
                            clonedTracks[i].UpdateTrackItem(addIndex, clone);
                        }
                        if (txTrackItem.Text.IndexOf(this.localizedText6, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan textSpan = item.Duration;
                            clone.Text = clone.Text.Replace(this.localizedText6, string.Format(StringResources.ReadString(44786), j + 1));
                            clone.TrackStart = item.TrackStart + time;
                            clone.TrackEnd = item.TrackStart + time + textSpan;
                            clone.UpdateBounds();
                            clonedTracks[i].UpdateTrackItem(addIndex, clone);
                        }
                    }
                }
            }
        }
    }
}
