using System;
using System.Collections;
using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// MGIS Expression Function for determining membership of primary layer features within reference spatial targets.
    /// </summary>
    public class QueryLayerExpr : Function
    {
        /// <summary>
        /// Iterator for searching a reference layer. 
        /// </summary>
        private IShapeEnumerator _enumerator = null;
        /// <summary>
        /// List of matched OIDs returned by call to Evaluate
        /// </summary>
        private SparseArray _oidList = null;
        /// <summary>
        /// The layer whose membership is to be found.
        /// </summary>
        private Layer _primaryLayer = null;

        /// <summary>
        /// OIDs of primary layer features that were found to have a certain spatial relation.
        /// </summary>
        public SparseArray RecordList
        {
            get { return _oidList; }
        }
        
        /// <summary>
        /// The primary layer under consideration.
        /// </summary>
        public Layer PrimaryLayer
        {
            get { return _primaryLayer; }
        }

        /// <summary>
        /// Value of the membership check for the current OID of the enumerator/primary layer.
        /// </summary>
        public override bool AsBoolean
        {
            // With no enumerator the primary layer's current row is used; OIDs never marked give
            // false.
            get
            {
                object bObject = _oidList[_enumerator == null ? _primaryLayer.CurrentRow.Oid : _enumerator.Oid];
                return (bObject != null) ? (bool)bObject : false;
            }
        }
        
        /// <summary>
        /// Boolean-integer expression type. 
        /// </summary>
        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.Boolean; }
        }

        private void DoQuery(BaseShape testShape, SpatialRelation relation)
        {
            // Without an enumerator the primary layer itself is filtered and walked.
            if (_enumerator == null)
            {
                _primaryLayer.SetGraphicFilter(testShape.Bounds);
                _primaryLayer.First();
            }
            else
            {
                // The bounding-box filter narrows candidates first; the exact relation test below then
                // decides each feature.
                _enumerator.SetGraphicFilter(testShape.Bounds, false);
                _enumerator.Reset();
            }

            try
            {
                while ((_enumerator == null) ? !_primaryLayer.Eof() : _enumerator.MoveNext())
                {
                    if (_enumerator == null)
                    {
                        if (_primaryLayer.CurrentRow.IsDeleted)
                        {
                            // Deleted rows are skipped by moving the cursor on here.
                            _primaryLayer.Next();
                            continue;
                        }
                    }
                    else if (_enumerator.IsDeleted)
                    {
                        continue;
                    }

                    BaseShape shp = (_enumerator == null) ? _primaryLayer.CurrentRow.LoadShape() : _enumerator.LoadShape();
                    int oid = (_enumerator == null) ? _primaryLayer.CurrentRow.Oid : _enumerator.Oid;
                    if (_enumerator == null)
                        _primaryLayer.Next();           // advance the layer cursor past this row
                    if (shp == null)
                        continue;                       // a primary shape was not found - next
                    bool queryCheck = false;            // no match found yet
                    switch (relation)                   // main spatial relation switch
                    {
                        case SpatialRelation.FullyContains:
                            queryCheck = shp.FullyContains(testShape);        // full check of testShape
                            break;
                        case SpatialRelation.Contains:
                            queryCheck = shp.Contains(testShape);          // full check of testShape
                            break;
                        case SpatialRelation.FullyContained:
                            queryCheck = testShape.FullyContains(shp);        // full check of pShape
                            break;
                        case SpatialRelation.Contained:
                            queryCheck = testShape.Contains(shp);             // full check of pShape 
                            break;
                        case SpatialRelation.Intersects:
                            queryCheck = shp.Intersects(testShape);           // full check of g2                          
                            break;
                        case SpatialRelation.ContainsCentroid:
                            queryCheck = testShape.ContainsCentroid(shp);      // test for centroid in testShape
                            break;
                        case SpatialRelation.Outside:
                            queryCheck = shp.Outside(testShape);           // full check of testShape 
                            break;
                        case SpatialRelation.FullyOutside:
                            queryCheck = shp.FullyOutside(testShape);        // full check of testShape 
                            break;
                        default:
                            break;
                    }
                    if (queryCheck)
                    {
                        // Marks are only ever set to true, so repeated queries over several test
                        // shapes build a union of matches.
                        _oidList[oid] = true;
                    }
                }
            }
            finally
            {
                // The filter is removed even if a shape test throws, so the layer or enumerator is
                // left unfiltered.
                if (_enumerator == null)
                {
                    _primaryLayer.CancelFilter();
                }
                else
                {
                    _enumerator.CancelFilter();
                }
            }
        }
    
    /// <summary>
    /// Determines PRIMARY LAYER objects spatially inside/outside/intersecting SECONDARY LAYER objects
    /// </summary>
    public QueryLayerExpr(ParameterCollection Parameters, IShapeEnumerator enumerator)
            : base(Parameters)
        {
            // enumerator can't be null
            _enumerator = enumerator;
            
            // verify that there is a ShapeExpr and a SpatialRelationExpr as the first two parameters 
            if (Parameters != null)
            {
                // Three parameters: primary layer, relation code, then a record number, a layer,
                // or an earlier query whose result is reused.
                if ((Parameters.Count == 3) && (Parameters[0] is ShapeExpr) && (Parameters[1] is SpatialRelationExpr) &&
                    (Parameters.ExpressionType(2) == ExpressionType.Integer ||
                     Parameters[2] is ShapeExpr ||
                     Parameters[2] is QueryVectorExpr ||
                     Parameters[2] is QueryLayerExpr ||
                     Parameters[2] is QueryScopeExpr))
                {
                    // correct
                }
                else if (Parameters.Count > 3)
                {
                    // More than three parameters are taken as a fixed list of record numbers from
                    // the layer in the third position, except four of boolean and string type.
                    for (int i = 3; i < Parameters.Count; i++)
                    {
                        if (Parameters.ExpressionType(i) != ExpressionType.Integer &&
                            !(Parameters.Count == 4 && Parameters.ExpressionType(2) == ExpressionType.Boolean && Parameters.ExpressionType(i) == ExpressionType.String))
                        {
                            Globals.GisError(String.Format(StringManager.Strings.Expression_InvalidParams, "QUERY_LAYER"));
                            break;
                        }
                    }
                }
                else
                {
                    Globals.GisError(String.Format(StringManager.Strings.Expression_InvalidParams, "QUERY_LAYER"));
                }
            }
            else
            {
                Globals.GisError(String.Format(StringManager.Strings.Expression_InvalidParams, "QUERY_LAYER"));
            }
            
            // variables
            queryLayerKind queryLayerType;
            BaseShape testShape;
            SpatialRelation relation;
            Layer secondLayer = null;
            
            // concluding parameter checks
            queryLayerType = queryLayerKind.FixedRecords;
            // Parameters is dereferenced here even when it was null above, because GisError is
            // expected to stop construction.
            if (Parameters.Count > 3)
            {
                if (Parameters.Count == 4)
                {
                    // Four parameters of types boolean and string are read as an earlier query
                    // expression rather than a single record number.
                    if ((Parameters.ExpressionType(2) == ExpressionType.Boolean) && (Parameters.ExpressionType(3) == ExpressionType.String))
                        queryLayerType = queryLayerKind.ComplexExpression;
                    else
                    {
                        queryLayerType = queryLayerKind.FixedRecords; // as far as this part is concerned, it it always true at this point
                    }
                }
                else
                {
                    queryLayerType = queryLayerKind.FixedRecords; // as far as this part is concerned, it it always true at this point
                }
            }
            else if (Parameters.Count == 3)
            {
                if (Param(2) is ShapeExpr)
                    queryLayerType = queryLayerKind.AllRecords;
                else if (Param(2) is QueryVectorExpr)
                    queryLayerType = queryLayerKind.QueryVector;
                else if (Param(2) is QueryScopeExpr)
                    queryLayerType = queryLayerKind.QueryScope;
                else if (Param(2) is QueryLayerExpr)
                    queryLayerType = queryLayerKind.QueryLayer;
                else Globals.GisError(StringManager.Strings.Expression_ErrThirdParam);
            }

            // grab stuff (initializations)
            _primaryLayer = ((ShapeExpr)Param(0)).Layer;
            // The result array is created before any query runs, so RecordList exists even when no
            // shape matches.
            _oidList = new SparseArray(1);
            relation = (SpatialRelation)Param(1).AsInteger;

            // this method evaluates the expression and populates _oidList according to what has been already done               
            switch (queryLayerType)         // query kind switch
            {
                case queryLayerKind.FixedRecords:       // run a query with this layer and a fixed list of records
                    secondLayer = ((ShapeExpr)Param(2)).Layer;     // layer from ShapeExpr - second parameter (OID)

                    // Each listed record is tested on its own, and its matches are added to the
                    // same result array.
                    for (int i = 3; i < ParameterCount; i++)     // from third shape to last
                    {
                        // clone logic:           
                        testShape = secondLayer.LoadShape(Param(i).AsInteger);
                        if (testShape == null)
                            continue;                       // shape was not found - next
                        DoQuery(testShape, relation);
                    }                           // end secondary layers for-loop
                    break;
                case queryLayerKind.AllRecords:
                    secondLayer = ((ShapeExpr)Param(2)).Layer;     // layer from ShapeExpr - second parameter (OID)
                    secondLayer.First();
                    while (!secondLayer.Eof())
                    {
                        // The finally block advances the cursor even on continue, so deleted and
                        // missing rows are skipped without looping forever.
                        try
                        {
                            if (secondLayer.CurrentRow.IsDeleted)
                            {
                                continue;
                            }
                            testShape = secondLayer.CurrentRow.LoadShape();
                            if (testShape == null)
                            {
                                continue;
                            }
                            DoQuery(testShape, relation);
                        }
                        finally
                        {
                            secondLayer.Next();
                        }
                    }
                    break;
                case queryLayerKind.QueryVector:
                case queryLayerKind.QueryScope:
                case queryLayerKind.QueryLayer:
                case queryLayerKind.ComplexExpression:
                    {
                        SparseArray specialList;
                        if (Param(2) is QueryVectorExpr)
                        {
                            secondLayer = ((QueryVectorExpr)Param(2)).PrimaryLayer;
                            specialList = ((QueryVectorExpr)Param(2)).RecordList;
                        }
                        else if (Param(2) is QueryScopeExpr)
                        {
                            secondLayer = ((QueryScopeExpr)Param(2)).PrimaryLayer;
                            specialList = ((QueryScopeExpr)Param(2)).RecordList;
                        }
                        else if (Param(2) is QueryLayerExpr)
                        {
                            secondLayer = ((QueryLayerExpr)Param(2)).PrimaryLayer;
                            specialList = ((QueryLayerExpr)Param(2)).RecordList;
                        }
                        else
                        {
                            break;
                        }
                        // Only entries marked true in the earlier query's result are used as test
                        // shapes from that query's layer.
                        IEnumerator recordEnum = specialList.GetEnumerator();
                        recordEnum.Reset();
                        while (recordEnum.MoveNext())
                        {

                            DictionaryEntry entry = (DictionaryEntry)recordEnum.Current;
                            if ((bool)(entry.Value))
                            {
                                testShape = secondLayer.LoadShape((int)entry.Key);
                                if (testShape == null)
                                    continue;                       // shape was not found - next
                                DoQuery(testShape, relation);
                            }
                        }
                    }
                    break;
            }
        }
    }
    
}
