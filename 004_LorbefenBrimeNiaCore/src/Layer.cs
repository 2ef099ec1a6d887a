namespace Lorbefen.BrimeNia.Core {
    public class Layer { }
    public interface IShapeEnumerator { }
}
