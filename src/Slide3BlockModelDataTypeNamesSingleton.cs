/*
 * Gives every caller the same name set, built on the first use of Instance. Lazy's default mode
 * makes that creation run once even under concurrent access.
 */
using System;

namespace Slide3BlockModel
{
  public sealed class Slide3BlockModelDataTypeNamesSingleton
  {
    private static readonly Lazy<Slide3BlockModelDataTypeNames> lazy = new Lazy<Slide3BlockModelDataTypeNames>(() => new Slide3BlockModelDataTypeNames());
    public static Slide3BlockModelDataTypeNames Instance { get { return lazy.Value; } }
    private Slide3BlockModelDataTypeNamesSingleton() { } // Not instanciable. Mostly for syntactic sugar.
  }
}
