namespace Lorbefen.BrimeNia.Core
{
}
