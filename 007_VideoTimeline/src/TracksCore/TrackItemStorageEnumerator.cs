using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TrackItems;

/*
 * ОДНОРАЗОВОЕ ИСПОЛЬЗОВАНИЕ!!!
 * 
 * Данный перечислитель используется именно как однопроходный, если же нужен сброс - проще пересоздать экземпляр
 */

namespace VideoTimeline.TracksCore
{
    /// <summary>
    /// Перечислитель объектов/удалённых объектов в трассе по определённому критерию
    /// </summary>
    public class TrackItemStorageEnumerator : IEnumerable<TrackItemStorage>, IEnumerator, IDisposable
    {
        /// <summary>
        /// Трасса
        /// </summary>
        public Track Track { get { return _Track; } }
        /// <summary>
        /// Объект для пространственного фильтра (если есть)
        /// </summary>
        TrackItem _Item = null;
        /// <summary>
        /// Отношение с объектом фильтра
        /// </summary>
        SpatialRelation _Relation;

        Track _Track;
        /// <summary>
        /// Перечислитель хранилища, имеет значение null, если перечислитель не создан
        /// </summary>
        ITrackItemStorageEnumerator _Enumerator;

        /// <summary>
        /// Деструктор
        /// </summary>
        ~TrackItemStorageEnumerator()
        {
            // Frees the storage enumerator if neither the caller nor a completed enumeration has
            // already done so.
            Dispose();
        }

        /// <summary>
        /// Открытие перечислителя.
        /// Обязательное использование Dispose или using()
        /// </summary>
        public TrackItemStorageEnumerator(Track track)
        {
            _Track = track;
            _Enumerator = _Track.Storage.GetStorageEnumerator();
        }

        /// <summary>
        /// Открытие всех объектов/удалённых объектов, в первом случае включение ещё и удалённых.
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="includeDeleted">Включить ли удалённые (false - только нормальные центроиды)</param>
        public TrackItemStorageEnumerator(Track track, bool includeDeleted)
        {
            _Track = track;
            _Enumerator = _Track.Storage.GetStorageEnumerator(includeDeleted);
        }

        /// <summary>
        /// Открытие только объекта с определённым oid.
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="oid">oid центроида для выборки</param>
        public TrackItemStorageEnumerator(Track track, int oid)
        {
            _Track = track;
            _Enumerator = _Track.Storage.GetStorageEnumerator(oid);
        }

        /// <summary>
        /// Открытие объектов заданного квадрата (ограничивающего полигона)
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="area">Требуемый квадрат (или иной ограничивающий полигон)</param>
        public TrackItemStorageEnumerator (Track track, RectReal area)
        {
            _Track = track;
            var extent = _Track.RTree.RootExtent();
            // An area covering the whole tree extent matches every record, so the R-tree search is
            // skipped and plain storage order is used.
            if (RTreeCore.TrackRTree.Contains_rect(area, extent))
                _Enumerator = _Track.Storage.GetStorageEnumerator();
            else
            {
                List<int> stor = new List<int>();
                _Track.RTree.Search(area, stor);
                // An empty search result leaves no storage enumerator. MoveNext then returns false
                // and Current returns null.
                if (stor.Count > 0)
                    _Enumerator = _Track.Storage.GetStorageEnumerator(stor);
                else
                    _Enumerator = null;
            }
        }

        /// <summary>
        /// Открытие объектов заданного квадрата (ограничивающего полигона)
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="area">Требуемый квадрат (или иной ограничивающий полигон)</param>
        /// <param name="useMinDrawLimit">Использовать ли предел масштаба для номенклатуры</param>
        public TrackItemStorageEnumerator(Track track, RectReal area, bool useMinDrawLimit)
        {
            _Track = track;
            var extent = _Track.RTree.RootExtent();
            if (RTreeCore.TrackRTree.Contains_rect(area, extent))
                _Enumerator = _Track.Storage.GetStorageEnumerator();
            else
            {
                List<int> stor = new List<int>();
                _Track.RTree.Search(area, stor, useMinDrawLimit);
                _Enumerator = _Track.Storage.GetStorageEnumerator(stor);
            }
        }

        /// <summary>
        /// Открытие объектов с заданными oid
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="track">Трасса</param>
        /// <param name="oids">Список oid</param>
        public TrackItemStorageEnumerator(Track track, List<int> oids)
        {
            _Track = track;
            _Enumerator = _Track.Storage.GetStorageEnumerator(oids);
        }

        /// <summary>
        /// Открытие объектов, расположенных с polygon в определённом отношении.
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="polygon">Полигон фильтра</param>
        /// <param name="relation">Требуемое отношение объектов с фильтром</param>
        public TrackItemStorageEnumerator(Track track, PolygonTrackItem polygon, SpatialRelation relation)
        {
            // The filter is stored here; records are matched against it in MoveNext.
            _Track = track;
            _Item = polygon;
            _Relation = relation;
            _Enumerator = _Track.Storage.GetStorageEnumerator();
        }

        /// <summary>
        /// Открытие объектов с фильтром по полилинии.
        /// Обязательное использование Dispose или using()
        /// </summary>
        /// <param name="polyline">Полилиния фильтра</param>
        public TrackItemStorageEnumerator(Track track, PolylineTrackItem polyline)
        {
            _Track = track;
            _Item = polyline;
            _Enumerator = _Track.Storage.GetStorageEnumerator();
        }

        /// <summary>
        /// Открытие всех полигонов/линий, удовлетворяющих условию фильтра
        /// </summary>
        /// <param name="track">Трасса</param>
        /// <param name="xmin">Х координата левого нижнего угла</param>
        /// <param name="ymin">Y координата левого нижнего угла</param>
        /// <param name="xmax">Х координата правого верхнего угла</param>
        /// <param name="ymax">Y координата правого верхнего угла</param>
        /// <param name="relation">Отношение объектов к фильтру</param>
        public TrackItemStorageEnumerator(Track track, double xmin, double ymin, double xmax, double ymax, SpatialRelation relation)
        {
            _Track = track;
            // The rectangle becomes a closed ring whose last point repeats the first. For example,
            // (0,0)-(2,1) gives (0,0), (2,0), (2,1), (0,1), (0,0).
            _Item = new PolygonTrackItem(new PointReal[]{
                new PointReal(xmin, ymin),
                new PointReal(xmax, ymin),
                new PointReal(xmax, ymax),
                new PointReal(xmin, ymax),
                new PointReal(xmin, ymin)
            });
            _Relation = relation;
            _Enumerator = _Track.Storage.GetStorageEnumerator();
        }

        /// <summary>
        /// Transactions go through the storage enumerator, so they need one. Call them before
        /// enumeration reaches its end, because the end disposes it.
        /// </summary>
        public void BeginTransaction()
        {
            _Enumerator.BeginTransaction();
        }

        public void RollbackTransaction()
        {
            _Enumerator.RollbackTransaction();
        }

        public void CommitTransaction()
        {
            _Enumerator.CommitTransaction();
        }

        /// <summary>
        /// Both enumerators drive this same object, so enumeration is single-pass. A second foreach
        /// continues from the current position, or yields nothing once the end has been reached.
        /// </summary>
        IEnumerator<TrackItemStorage> IEnumerable<TrackItemStorage>.GetEnumerator()
        {
            while (MoveNext())
                yield return (TrackItemStorage)Current;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Returns null when there is nothing to enumerate.
            return _Enumerator != null ? this : null;
        }

        public object Current
        {
            // Every read of Current builds a new TrackItemStorage at the shared enumerator's
            // current position. It is null when there is no storage enumerator.
            get { return _Enumerator != null ? new TrackItemStorage(_Track, _Enumerator) : null; }
        }

        public bool MoveNext()
        {
            bool ret = false;
            if (_Enumerator != null)
            {
                ret = _Enumerator.MoveNext();
                if (ret)
                {
                    // With a spatial filter set, each record's item is loaded and tested;
                    // non-matching records are skipped here, so the caller only ever sees matches.
                    if (_Item != null)
                    {
                        while(true)
                        {
                            TrackItem center = ((TrackItemStorage)Current).LoadTrackItem();
                            // A record whose item cannot be loaded ends the enumeration, even if
                            // more records follow.
                            if (center == null)
                            {
                                ret = false;
                                break;
                            }
                            bool needCenter = false;
                            // The INVERSE relations test the filter against the item instead of
                            // the item against the filter. A relation value not listed here leaves
                            // needCenter false, so every record is skipped.
                            switch (_Relation)
                            {
                                case SpatialRelation.SPATIAL_RELATION_FULLYCONTAINS:
                                    needCenter = center.FullyContains(_Item);
                                    break;
                                case SpatialRelation.SPATIAL_RELATION_CONTAINS:
                                    needCenter = center.Contains(_Item);
                                    break;
                                case SpatialRelation.SPATIAL_INVERSE_RELATION_FULLYCONTAINS:
                                    needCenter = _Item.FullyContains(center);
                                    break;
                                case SpatialRelation.SPATIAL_INVERSE_RELATION_CONTAINS:
                                    needCenter = _Item.Contains(center);
                                    break;
                                case SpatialRelation.SPATIAL_RELATION_INTERSECT:
                                    needCenter = center.Intersects(_Item);
                                    break;
                                case SpatialRelation.SPATIAL_RELATION_CENTROID_IN:
                                    needCenter = _Item.ContainsCentroid(center);
                                    break;
                                case SpatialRelation.SPATIAL_RELATION_OUTSIDE:
                                    needCenter = center.Outside(_Item);
                                    break;
                                case SpatialRelation.SPATIAL_RELATION_FULLYOUTSIDE:
                                    needCenter = center.FullyOutside(_Item);
                                    break;
                            }
                            if (needCenter)
                                break;
                            ret = _Enumerator.MoveNext();
                            if (!ret)
                            {
                                // Reaching the end of storage releases the storage enumerator at
                                // once, without waiting for the caller's Dispose.
                                Dispose();
                                break;
                            }
                        }
                    }
                }
                else
                    Dispose();
            }
            return ret;
        }

        public void Reset()
        {
            _Enumerator.Reset();
        }

        public void Dispose()
        {
            // Setting the field to null makes repeat calls do nothing. Dispose can run from
            // MoveNext, from using and from the finalizer.
            if (_Enumerator != null)
            {
                _Enumerator.Dispose();
                _Enumerator = null;
            }
        }
    }
}
