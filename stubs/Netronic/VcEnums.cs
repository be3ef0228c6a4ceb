// Stand-in for NETRONIC.XGantt (the XGantt chart control), written from its callers in this
// repository. This file: the enumerations the callers name. Where the callers use two spellings
// for one meaning, both names carry the same value.
namespace NETRONIC.XGantt
{
    public enum VcReturnStatus
    {
        vcRetStatFalse = 0, VsReturnStatus_Reject = 0, vcReturnStatusCancel = 0,
        vcRetStatDefault = 1,
        vcRetStatNoPopup = 4
    }

    public enum VcObjectType
    {
        vcObjectTypeNone = 0,
        vcObjectBackground = 1,
        vcObjectTypeNode = 2, vcObjectNode = 2, vcoNode = 2,
        vcoDateLine = 5,
        vcObjectTypeGroup = 7, vcoGroup = 7,
        vcObjTypeHistogram = 9,
        vcoHistogramBorCurve = 10
    }

    public enum VcInInteractionMode
    {
        VsInInteractionMode_None = 0, vcsimNone = 0,
        VsInInteractionMode_XMoving = 1,
        VsInInteractionMode_NColumnChanging = 2,
        VsInInteractionMode_NColumnChangingAndXMoving = 3,
        VsInInteractionMode_LeftXSizing = 4,
        VsInInteractionMode_LeftXSizingAndLeftXMoving = 5,
        VsInInteractionMode_RightXSizing = 6,
        VsInInteractionMode_Abort = 9
    }

    public enum VcModificationTypes { vcModificationMove = 1, vcModificationResizeRight = 2 }

    public enum VcInteractionMode
    {
        vcInteractionModePointer = 0, vcInteractionModePan, vcInteractionModeBox, vcInteractionModeLink, vcInteractionModeNode
    }

    /// <summary>0 selects every map (SelectMaps(0)).</summary>
    public enum VcMapType { Color = 1, vcColorMap = 1, Font = 2, Graphics = 3, VsMapType_OutputValues = 4 }

    public enum VcOperator
    {
        vcOpEqual = 0, vcOperatorEqual = 0, VsOperator_Equal = 0,
        vcOpNotEqual = 1, vcOperatorNotEqual = 1,
        vcOperatorGreaterThan = 2
    }

    public enum VcConnectionOperator { vcAnd = 0, VsConnectionOperator_And = 0, vcConOr = 1 }

    public enum VcDataTableType { vcDataTableActivities = 0, vcDataTableLinks = 1 }

    /// <summary>How a data field stores what is put in: text, a date, a whole or a real number.</summary>
    public enum VcDataTableFieldType { vcAlphanumeric = 0, vcDateTime = 1, vcInteger = 2, vcDouble = 3 }

    public enum VcSelectionType { vcAll = 0, vcMarked = 1, VsSelectionType_WithVisibleField = 2 }

    public enum VcGroupSelectionType
    {
        All = 0, vcGroupSelVisible = 1, vcGroupSelectionTypeShown = 1, VsGroupSelectionType_ActiveRecords = 2
    }

    public enum VcLineType
    {
        vcNone = 0, vcSolid = 1, vcLineType0 = 1, VsLineType_Linear = 1, vcDashed = 2, vcLineType8 = 8
    }

    public enum VcLayerShape
    {
        vcLayerRectangle = 0, vcLayerShapeColumn = 1,
        VcLayerShape_SolidRectangle_height70 = 2, VcLayerShape_RectangularOpenEnd_height70 = 3
    }

    public enum VcLayerSizeability { vcSizeNone = 0, VcLayerSizeability_ExpendOnly = 1 }

    [System.Flags]
    public enum VcFormatFieldAlignment
    {
        vcFormatFieldAlignLeft = 1, vcFormatFieldAlignRight = 2,
        vcFormatFieldAlignMiddle = 32,
        // The names the configuration gives (prefix plus "Left"/"Center"/"Right").
        VcFormatFieldAlignment_Center = 36
    }

    public enum VcFormatFieldType { Text = 0, Bitmap = 1 }
    public enum VcFormatFieldPosition { Column = 0 }
    public enum VcFontBody { vcRegular = 0, vcBold = 1 }
    public enum VcFillPattern { vcFillPatternNone = 0, Backward_Diagonal_Hatch = 1, VC_PATTERN_REVERSE_DIAGONALHATCH = 1 }
    public enum VcFillPatternSingleColored { VcFillPatternSingleColored_2457 = 0, vcFillMediumShading2Horizontal = 1 }
    public enum VcCurveSource { VC_USER_DEFINED = 0, VsCurveSource_Values = 1 }
    public enum VcLinkRoutingType { vcLinkRoutingRightAngles = 0 }
    public enum VcLinkSuccessorPortSymbol { vcLinkSuccessorPortArrow = 0 }
    public enum VcHorizontalAlignment { vcHorizontalAlignNotSpecified = 0, VcHorizontalAlignment_Center = 1 }
    public enum VcVerticalAlignment { vcVerticalAlignNotSpecified = 0, vcVerticalAlignmentCenter = 1 }
    public enum VcScrollAction { vcScrollMouseWheelSlidingUp = 1, vcScrollMouseWheelSlidingDown = 2 }
    public enum VcScrollOrientation { vcScrollOrientationHorizontal = 0, vcScrollOrientationVertical = 1 }

    /// <summary>vcComponentGraphics is the time scale band above the rows; vcTimelineView the whole chart.</summary>
    public enum VcComponentType { vcComponentGraphics = 0, vcTimelineView = 1 }

    public enum VcResetAction { VsResetAction_WithAllRecords = 0, ResetDataConfig = 1, ResetXMLConfig = 2 }

    /// <summary>The unit of TimeUnitsPerStep and of a time scale section's UnitWidth.</summary>
    public enum VcTimeUnit { vcMinute = 0, vcHour = 1, vcDay = 2 }

    // Used only as property values that the stand-in keeps.
    /// <summary>Also by the names of the configuration's break display modes (GanttControl reads them by name).</summary>
    public enum VcNonWorkIntervalShape { None = 0, Hatch = 1, Fill = 2 }
    public enum VcSnapTargetNodesSelectionMode { vcSnapTargetNodesAll = 0 }
    public enum VcArrowKeyMode { vcArrowKeyModeNone = 0 }
    public enum VcArrangementType { vcArrangementStandard = 0 }
    public enum VcNodeSortingOrder { vcAscending = 0 }
    public enum VcSashType { vcSashLeftTable = 0 }
    public enum VcDistanceConversionType { vcPixelsToMillimeters = 0 }
    public enum VcEncoding { vcANSI = 0 }
    public enum VcPrintOutputFormat { vcPNG = 0 }
    public enum VcFitMode { vcFitAll = 0 }
    public enum VcPrintResultState { vcPrintDone = 0 }
}
