/*
 * A single scene-wide registry of ElementColor entries, looked up by name or at random. The first
 * instance to run Awake becomes manager, and later instances only log an error. The list is filled
 * in the inspector or by a context-menu command that collects ElementColor components from active
 * children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Linq;

public class ElementColorManager : MonoBehaviour_CustomBase {
	
	public static ElementColorManager manager { get; private set; }
	
	
	public List<ElementColor> colors;
	
	
	
	[ContextMenu( "Build Colors From Transform Children" )]
	private void BuildColorsFromTransformChildren()
	{
		if( colors == null )
		{
			colors = new List<ElementColor>();
		}
		colors.Clear();
		
        for( int i = 0; i < _transform.childCount; i++ )
        {
            Transform child = _transform.GetChild( i );
            if( child.gameObject.activeInHierarchy )
            {
                // GetComponentInChildren returns the first match, so each active child adds at
                // most one entry.
                ElementColor elementColor = child.GetComponentInChildren<ElementColor>();
                if( elementColor != null )
                {
                    colors.Add( elementColor );
                }
            }
        }
	}
    
	
	protected void Awake() {
		
		if( ElementColorManager.manager == null ) {
			ElementColorManager.manager = this;
		}
		else {
			Debug.LogError( "More than one WallBreaker_Colored_ColorManager" );
		}
	}
	
	
	public ElementColor GetColorByName( string colorName )
	{
		// Returns null when no name matches, and the first entry when several do.
		return colors.Where( color => color.colorName == colorName ).FirstOrDefault( );
	}
	
	public ElementColor GetRandomColor()
	{
		// The integer Random.Range excludes its upper bound, so the index stays within the list.
		// An empty list throws.
		return colors[ UnityEngine.Random.Range( 0, colors.Count ) ];
	}
	public ElementColor GetRandomColorExcept( ElementColor exceptionColor )
	{
        // This compares GameObject names, not colorName. The result is null when no other entry
        // remains.
        IEnumerable<ElementColor> availableColors = colors.Where( arg => arg.name != exceptionColor.name );
        return availableColors.ElementAtOrDefault( UnityEngine.Random.Range( 0, availableColors.Count( ) ) );
	}
}
