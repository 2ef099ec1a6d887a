using System.Drawing;

namespace Lorbefen.BrimeNia.Core;

/// <summary>
/// Holds the rubber-band display settings for a shape.
/// </summary>
public class RubberItem
{
    /// <summary>
    /// Initializes a new instance of the RubberItem class.
    /// </summary>
    public RubberItem(BaseShape shape, bool showDisabledControlPoints, bool showControlPoints, bool showTransformPoints)
    {
        // The first parameter after the shape is showDisabledControlPoints, not showControlPoints,
        // so the three flags are passed in a different order from the properties.
        _shape = shape;
        _showControlPoints = showControlPoints;
        _showTransformPoints = showTransformPoints;
        _showDisabledControlPoints = showDisabledControlPoints;
    }

    /// <summary>
    /// Initializes a new instance of the RubberItem class.
    /// </summary>
    public RubberItem(BaseShape shape, Color color, bool showDisabledControlPoints, bool showControlPoints, bool showTransformPoints)
    {
        _shape = shape;
        _color = color;
        _showControlPoints = showControlPoints;
        _showTransformPoints = showTransformPoints;
        _showDisabledControlPoints = showDisabledControlPoints;
    }

    #region Properties
    /// <summary>
    /// Gets or sets the Color.
    /// </summary>
    public Color Color { get { return _color; } set { _color = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether ShowControlPoints.
    /// </summary>
    public bool ShowControlPoints { get { return _showControlPoints; } set { _showControlPoints = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether ShowTransformPoints.
    /// </summary>
    public bool ShowTransformPoints { get { return _showTransformPoints; } set { _showTransformPoints = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether ShowDisabledControlPoints.
    /// </summary>
    public bool ShowDisabledControlPoints { get { return _showDisabledControlPoints; } set { _showDisabledControlPoints = value; } }

    /// <summary>
    /// Gets or sets the Shape.
    /// </summary>
    public BaseShape Shape { get { return _shape; } set { _shape = value; } }

    #endregion

    #region Internal Variables
    /// <summary>
    /// The constructor without a colour leaves Color.Empty here; a caller that needs a visible
    /// colour must set Color afterwards.
    /// </summary>
    private Color _color = Color.Empty;
    private bool _showControlPoints = false;
    private bool _showTransformPoints = false;
    private bool _showDisabledControlPoints = false;
    private BaseShape _shape = null;
    #endregion
}
