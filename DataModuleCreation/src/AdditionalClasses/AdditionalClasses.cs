namespace AdditionalClasses
{
    /// <summary>
    /// Represents the type of replacement operation
    /// </summary>
    public enum ReplaceFlags
    {
        /// <summary>
        /// No replacement will be performed
        /// </summary>
        rfNone,
        /// <summary>
        /// All occurrences will be replaced
        /// </summary>
        rfReplaceAll,
        /// <summary>
        /// Search operation is case-insensitive
        /// </summary>
        rfIgnoreCase
    }
    /// <summary>
    /// Represents the current state of an TComponent instance
    /// </summary>
    [System.Flags]
    public enum TComponentState
    {
        /// <summary>
        /// The component is being loaded from a stream (its Loading method has been called, but not yet its Loaded method)
        /// </summary>
        csLoading,
        /// <summary>
        /// The component is executing its ReadState method as a result of a call to ReadComponent
        /// </summary>
        csReading,
        /// <summary>
        /// The component is executing its WriteState method as a result of a call to WriteComponent
        /// </summary>
        csWriting,
        /// <summary>
        /// The component is in the process of being destroyed (its BeforeDestruction or Destroying methods have been called, but the corresponding AfterDestruction or Destroyed methods haven't)
        /// </summary>
        csDestroying,
        /// <summary>
        /// The component is in design mode
        /// </summary>
        csDesigning,
        /// <summary>
        /// The component is currently being streamed as an ancestor
        /// </summary>
        csAncestor,
        /// <summary>
        /// The component is being updated to reflect changes in an ancestor
        /// </summary>
        csUpdating,
        /// <summary>
        /// The FixupReferences method is executing because of a Loaded call or an execution on EndLoad
        /// </summary>
        csFixups,
        /// <summary>
        /// Components notify one another when a component with on FreeNotification property set to True is destroyed
        /// </summary>
        csFreeNotification,
        /// <summary>
        /// The component is being streamed as a nested (inline) instance
        /// This value is set only during the extraction of nested component streams
        /// </summary>
        csInline,


        /// <summary>
        /// This state value for internal use by the Designer
        /// </summary>
        csDesignInstance
    }
    /// <summary>
    /// Represents the Raster operations constants
    /// </summary>
    public enum TCopyMode
    {
        /// <summary>
        /// The destination rectangle is filled with black
        /// </summary>
        cmBlackness,
        /// <summary>
        /// Inverts the destination rectangle
        /// </summary>
        cmDstInvert,
        /// <summary>
        /// Combines the colors of the source rectangle with the brush currently selected onto the canvas, using the Boolean AND operator
        /// </summary>
        cmMergeCopy,
        /// <summary>
        /// Combines the inverted colors of the destination rectangle with the colors of the source rectangle using the Boolean OR operator 
        /// </summary>
        cmMergePaint,
        /// <summary>
        /// Copies the inverted source rectangle to the destination
        /// </summary>
        cmNotSrcCopy,
        /// <summary>
        /// Combines the colors of the source and destination rectangles using the Boolean OR operator 
        /// and then inverts the resultant color 
        /// </summary>
        cmNotSrcErase,
        /// <summary>
        /// Copies the brush currently selected into the canvas, into the destination bitmap
        /// </summary>
        cmPatCopy,
        /// <summary>
        /// Combines the colors of the brush currently selected in canvas with colors of the inverted destination 
        /// rectangle using the Boolean OR operator
        /// </summary>
        cmPatInvert,
        /// <summary>
        /// Combines the colors of the brush currently selected in canvas, with colors of inverted source
        /// which may be shorter or longer than destination, with colors of the destination rectangle using 
        /// Boolean OR operator 
        /// </summary>
        cmPatPaint,
        /// <summary>
        /// Combines colors of the destination rectangle with colors of the source rectangle using the Boolean AND operator
        /// </summary>
        cmSrcAnd,
        /// <summary>
        /// Copies the source rectangle directly to the destination rectangle
        /// </summary>
        cmSrcCopy,
        /// <summary>
        /// Combines the inverted colors of the destination rectangle with the colors of the source rectangle
        /// by using the Boolean AND operator 
        /// </summary>
        cmSrcErase,
        /// <summary>
        /// Combines the color of the source rectangle with colors of the destination rectangle using Boolean XOR operator
        /// </summary>
        cmSrcInvert,
        /// <summary>
        /// Combines colors of the source rectangle with colors of the destination rectangle using Boolean OR operator 
        /// </summary>
        cmSrcPaint,
        /// <summary>
        /// The destination rectangle is filled with white 
        /// </summary>
        cmWhiteness
    }
    /// <summary>
    /// Represents types of buttons that can appear at a dialog box
    /// </summary>
    public enum TMsgDlgBtn
    {
        /// <summary>
        /// The button contains a Yes caption
        /// </summary>
        mbYes,
        /// <summary>
        /// The button contains a No caption
        /// </summary>
        mbNo,
        /// <summary>
        /// The button contains an OK caption
        /// </summary>
        mbOK,
        /// <summary>
        /// The button contains a Cancel caption
        /// </summary>
        mbCancel,
        /// <summary>
        /// The button contains an Abort caption
        /// </summary>
        mbAbort,
        /// <summary>
        /// The button contains a Retry caption
        /// </summary>
        mbRetry,
        /// <summary>
        /// The button contains an Ignore caption
        /// </summary>
        mbIgnore,
        /// <summary>
        /// The button contains an All caption
        /// </summary>
        mbAll,
        /// <summary>
        /// The button contains a NoToAll caption
        /// </summary>
        mbNoToAll,
        /// <summary>
        /// The button contains a YesToAll caption
        /// </summary>
        mbYesToAll,
        /// <summary>
        /// The button contains a Close caption
        /// </summary>
        mbClose,
        /// <summary>
        /// The button contains a Help caption
        /// </summary>
        mbHelp
    };
    /// <summary>
    /// Represents types of dlalog boxes
    /// </summary>
    public enum TMsgDlgType
    {
        /// <summary>
        /// Warning message
        /// </summary>
        mtWarning,
        /// <summary>
        /// Error message
        /// </summary>
        mtError,
        /// <summary>
        /// Informational message
        /// </summary>
        mtInformation,
        /// <summary>
        /// Confirmation message
        /// </summary>
        mtConfirmation,
        /// <summary>
        /// None of the above
        /// </summary>
        mtCustom
    };

    /// <summary>
    /// Represents TNotifyEvent method signature 
    /// </summary>
    /// <param name="Sender">Indicates an object that sent an event</param>
    public delegate void TNotifyEvent(object Sender);
    /// <summary>
    /// Represents state of the drawn item
    /// </summary>
    public enum TOwnerDrawState
    {
        /// <summary>
        /// The item is selected
        /// </summary>
        odSelected,
        /// <summary>
        /// The item is grayed
        /// </summary>
        odGrayed,
        /// <summary>
        /// The item is disabled
        /// </summary>
        odDisabled,
        /// <summary>
        /// The item is checked
        /// </summary>
        odChecked,
        /// <summary>
        /// The item has the input focus
        /// </summary>
        odFocused,
        /// <summary>
        /// The item is the default item
        /// </summary>
        odDefault,
        /// <summary>
        /// The item's text is drawn in a highlighted color
        /// </summary>
        odHotLight,
        /// <summary>
        /// The item is inactive 
        /// </summary>
        odInactive,
        /// <summary>
        /// Keyboard cues should be omitted
        /// </summary>
        odNoAccel,
        /// <summary>
        /// Focus rectangle should be omitted
        /// </summary>
        odNoFocusRect,
        /// <summary>
        /// reserved for future use
        /// </summary>
        odReserved1,
        /// <summary>
        /// reserved for future use
        /// </summary>
        odReserved2,
        /// <summary>
        /// Item is drawn for edit field
        /// </summary>
        odComboBoxEdit
    }
    /// <summary>
    /// Represents colors type used for combining pen color
    /// </summary>
    public enum TPenMode
    {
        /// <summary>
        /// Drawing action should be black
        /// </summary>
        pmBlack,
        /// <summary>
        /// Drawing action should be white
        /// </summary>
        pmWhite,
        /// <summary>
        /// Drawing action should to nothing
        /// </summary>
        pmNop,
        /// <summary>
        /// The inverse of the panel.
        /// </summary>
        pmNot,
        /// <summary>
        /// the current panel
        /// </summary>
        pmCopy,
        /// <summary>
        /// The inverse of the current panel
        /// </summary>
        pmNotCopy,
        /// <summary>
        /// A combinaton of the color of the pen and the inverse of the color underneath
        /// </summary>
        pmMergePenNot,
        /// <summary>
        /// A combinaton of the pen and normal panel color at the same time
        /// </summary>
        pmMaskPenNot,
        /// <summary>
        /// A combination of the color underneath and the inverse of the pen
        /// </summary>
        pmMergeNotPen,
        /// <summary>
        /// A combination of the colors common to both the pen and the inverse of the color underneath
        /// </summary>
        pmMaskNotPen,
        /// <summary>
        /// A combination of the pen and the color underneath
        /// </summary>
        pmMerge,
        /// <summary>
        /// The inverse of the pmMerge
        /// </summary>
        pmNotMerge,
        /// <summary>
        /// A combination of colors common to both the pen and the color underneath
        /// </summary>
        pmMask,
        /// <summary>
        /// The inverse of pmMask
        /// </summary>
        pmNotMask,
        /// <summary>
        /// A combination of the colors in the pen and in the canvas color, but not in both. 
        /// </summary>
        pmXor,
        /// <summary>
        /// The inverse of pmXor
        /// </summary>
        pmNotXor
    };
    /// <summary>
    /// Represents TSelecDirOpt opptions represented by a combination of values of this enumeration
    /// </summary>
    public enum TSelectDirOpt
    {
        /// <summary>
        /// Allows the user to create new folder in the dia log box
        /// </summary>
        sdAllowCreate,
        /// <summary>
        /// allows the application programmer to create new folders in the dialog box by selecting the default New Folder button
        /// </summary>
        sdPerformCreate,
        /// <summary>
        /// Prompts the user with a content warning dialog box if the user creates a new folder
        /// </summary>
        sdPrompt
    }
    /// <summary>
    /// Represents type of RTL TypInfo
    /// </summary>
    public enum TTypeKind
    {
        /// <summary>
        /// Unknown type
        /// </summary>
        tkUnknown,
        /// <summary>
        /// Integer type
        /// </summary>
        tkInteger,
        /// <summary>
        /// Char type
        /// </summary>
        tkChar,
        /// <summary>
        /// Enumeration type
        /// </summary>
        tkEnumeration,
        /// <summary>
        /// Float point type
        /// </summary>
        tkFloat,
        /// <summary>
        /// String type
        /// </summary>
        tkString,
        /// <summary>
        /// Set type
        /// </summary>
        tkSet,
        /// <summary>
        /// Class type
        /// </summary>
        tkClass,
        /// <summary>
        /// Method type
        /// </summary>
        tkMethod,
        /// <summary>
        /// Wide char type
        /// </summary>
        tkWChar,
        /// <summary>
        /// Long string type
        /// </summary>
        tkLString,
        /// <summary>
        /// Wide string type
        /// </summary>
        tkWString,
        /// <summary>
        /// Variant type
        /// </summary>
        tkVariant,
        /// <summary>
        /// Array type
        /// </summary>
        tkArray,
        /// <summary>
        /// Record type
        /// </summary>
        tkRecord,
        /// <summary>
        /// Interface type
        /// </summary>
        tkInterface,
        /// <summary>
        /// 64-bit integer type
        /// </summary>
        tkInt64,
        /// <summary>
        /// Dinamical array type
        /// </summary>
        tkDynArray,
        /// <summary>
        /// Unicode string type
        /// </summary>
        tkUString,
        /// <summary>
        /// Class reference type
        /// </summary>
        tkClassRef,
        /// <summary>
        /// Pointer type
        /// </summary>
        tkPointer,
        /// <summary>
        /// Procedure type
        /// </summary>
        tkProcedure
    }
    /// <summary>
    /// Represents text alignment options flags 
    /// </summary>
    [System.Flags]
    public enum TextAlign
    {
        /// <summary>
        /// Specific bits of text alignment mode are used for Font alignment
        /// </summary>
        TA_BASELINE = 1,
        /// <summary>
        /// Specific bits of text alignment mode are used for Font alignment
        /// </summary>
        TA_BOTTOM = 2,
        /// <summary>
        /// Specific bits of text alignment mode are used for Font alignment
        /// </summary>
        TA_TOP = 4,
        /// <summary>
        /// Specific bits of text alignment mode are used for Font alignment
        /// </summary>
        TA_CENTER = 8,
        /// <summary>
        /// Specific bits of text alignment mode are used for Font alignment
        /// </summary>
        TA_LEFT = 16,
        /// <summary>
        /// Specific bits of text alignment mode are used for Font alignment
        /// </summary>
        TA_RIGHT = 32,
        /// <summary>
        /// Specific bits of text alignment mode are used for Text Rendering
        /// </summary>
        TA_NOUPDATECP = 64,
        /// <summary>
        /// Specific bits of text alignment mode are used for Text Rendering
        /// </summary>
        TA_RTLREADING = 128,
        /// <summary>
        /// Specific bits of text alignment mode are used for Text Rendering
        /// </summary>
        TA_UPDATECP = 256
    }

}
