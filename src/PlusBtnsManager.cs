/*
 * Size and annotation choices for AN_PlusBtn buttons, numbered implicitly from zero.
 */
using UnityEngine;

public enum AN_PlusBtnSize {
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}


public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}
