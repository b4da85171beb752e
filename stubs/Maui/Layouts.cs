// Stand-in for Microsoft.Maui.Layouts: the layout options.

namespace Microsoft.Maui.Layouts;

public enum FlexDirection { Row, RowReverse, Column, ColumnReverse }

public enum FlexWrap { NoWrap, Wrap, Reverse }

[Flags]
public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = -1 }
