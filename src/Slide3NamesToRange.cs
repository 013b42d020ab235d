/*
 * Maps each numeric Slide3 data name to its allowed interval, and tests or prints values against
 * it. The table is keyed by the shared name set instance's fields, and lookups return null for
 * names without an interval, such as Material.
 */
using System;
using System.Collections.Generic;
using RFC.BlockModel;

namespace Slide3BlockModel
{
  public static class Slide3NamesToRange
  {
    private static Dictionary<DataTypeNameSet.DataTypeName,DoubleRange> nameToRangeObj = new Dictionary<DataTypeNameSet.DataTypeName, DoubleRange>
    {
      {Slide3BlockModelDataTypeNamesSingleton.Instance.Dip,new DoubleRange(-90.0,90.0,true,true)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.DipDirection,new DoubleRange(-360.0,360.0,true,true)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.UCS,new DoubleRange(0.0,Double.MaxValue,false,false)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.GSI,new DoubleRange(0,100,false,true)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.MI,new DoubleRange(0,50,false,true)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.D,new DoubleRange(0,1,true,true)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.Cohesion,new DoubleRange(0,Double.MaxValue,true,false)},
      {Slide3BlockModelDataTypeNamesSingleton.Instance.Phi,new DoubleRange(0,90.0,true,false)}
    };
    public static DoubleRange GetRangeObj(DataTypeNameSet.DataTypeName name)
    {
      DoubleRange found;
      return nameToRangeObj.TryGetValue(name, out found) ? found : null;
    }

  }

  // Descriptor of ranges:
  public class DoubleRange
  {
    /// <summary>
    /// Bounds and their inclusivity are fixed at construction; nothing changes them afterward.
    /// </summary>
    private double _min;
    private double _max;
    private bool _minInclusive;
    private bool _maxInclusive;
    public DoubleRange(double min, double max, bool min_inclusive, bool max_inclusive)
    {
      _min = min;
      _max = max;
      _minInclusive = min_inclusive;
      _maxInclusive = max_inclusive;
    }
    public bool IsInRange(double value)
    {
      if (value < _min || value > _max)
        return false;
      // && binds tighter than ||, so an exclusive bound rejects only its exact value; for GSI's
      // (0,100], 0 fails and 100 passes.
      if (!_minInclusive && value == _min || !_maxInclusive && value == _max)
        return false;
      return true;
    }
    public string GetRangeString()
    {
      // Produces interval notation, e.g. "(0,100]" for GSI and "(0,inf)" for UCS; "-inf" appears
      // only when the minimum is Double.MinValue.
      return $"{(_minInclusive ? "[" : "(")}{(_min == Double.MinValue ? "-inf" : _min.ToString())},{(_max == Double.MaxValue ? "inf" : _max.ToString())}{(_maxInclusive ? "]" : ")")}";
    }




  }
}
