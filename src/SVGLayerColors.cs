/*
 * Recolours an SVG before rendering: every shape in layer i gets fill colour layerColors[i]. This
 * applies to all layers, or with useSelection only to layers whose index is in layerSelection.
 */
using System.Linq;
using UnityEngine;
using SVGImporter;

[ExecuteInEditMode]
public class SVGLayerColors : SVGModifier 
{
	public SVGAsset targetAsset;
	public SVGRenderer targetRenderer;
	public Color[] layerColors;
	
	//--------------------

	protected override void PrepareForRendering(SVGLayer[] layers, SVGAsset svgAsset, bool force)
	{
		// If either array is null, the SVG keeps its own colours.
		if(layers == null || layerColors == null) return;
		
		// Layers past the last colour keep their own colours.
		var layerCount = Mathf.Min(layers.Length, layerColors.Length);
		if(!useSelection)
		{
			for(int i = 0; i < layerCount; i++)
			{
				if(layers[i].shapes == null) continue;
				for(int j = 0, n = layers[i].shapes.Length; j < n; j++)
				{
					layers[i].shapes[j].fill.color = layerColors[i];
				}
			}
		}
		else
		{
			for(int i = 0; i < layerCount; i++)
			{
				if(layers[i].shapes == null) continue;
				// The selection is matched against the layer index, not against shape indices.
				if(!layerSelection.Contains(i)) continue;
				
				for(int j = 0, n = layers[i].shapes.Length; j < n; j++)
				{
					layers[i].shapes[j].fill.color = layerColors[i];
				}
			}
		}
	}
	
	//--------------------
	
	void DeleteColors()
	{
		layerColors = null;
	}
}
