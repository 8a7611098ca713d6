/*
 * Rebuilds a UI Text mesh so each glyph triangle carries gradient data. OnPopulateMesh lets the
 * base Text build its vertices, reads them back as a flat triangle stream, clears the helper and
 * re-adds every triangle. Each re-added triangle gets a uv1 gradient coordinate and, when the
 * child params component is set and active, corner colors taken from it. SetColor writes shader
 * colors on a per-instance copy of the material, and the two static helpers measure triangle
 * heights to scale the uv1 values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GradientText : Text
{
	public enum MatProperty { BaseColor, ColorUp, ColorDown }

	private const string mcBaseColorName = "_Color";
	private const string mcColorUpName = "_ColorUp";
	private const string mcColorDownName = "_ColorBottom";

	public GradientTextChildParams mGradientTextChildParams;

	int mMatModId;


	/// <summary>
	/// The first call replaces the shared material with a copy and bumps mMatModId, so later calls
	/// keep editing that same copy. A color whose property the shader lacks is skipped without
	/// error.
	/// </summary>
	public void SetColor(Color c, MatProperty mp)
	{
		if(mMatModId <= 0)
		{
			mMatModId ++;
			material = new Material(material);
		}
		
		switch(mp)
		{
		case MatProperty.BaseColor:
			if(material.HasProperty(mcBaseColorName))
				material.SetColor(mcBaseColorName, c);
			
			break;

		case MatProperty.ColorUp:
			if(material.HasProperty(mcColorUpName))
				material.SetColor(mcColorUpName, c);
			
			break;

		case MatProperty.ColorDown:
			if(material.HasProperty(mcColorDownName))
				material.SetColor(mcColorDownName, c);
			
			break;
		}
	}

	static float GetMaximumDeltaHeight(List<UIVertex> list)
	{
		float result = 0;
		
		// Steps one triangle at a time; an empty list still makes one call and so returns the 0.01
		// floor, which keeps the later division away from zero.
		for(int i = 0; i < list.Count + 2; i += 3)
			result = Mathf.Max(result, GetTriangleHeight(list, i));
		
		return result;
	}

	static float GetTriangleHeight(List<UIVertex> list, int startingTrigId)
	{
		// Start indexes with fewer than three vertices left return 0.01, and flat triangles are
		// raised to that same floor.
		if(startingTrigId + 2 >= list.Count)
			return 0.01f;
		
		float dh01 = Mathf.Abs(list[startingTrigId].position.y - list[startingTrigId + 1].position.y);
		float dh12 = Mathf.Abs(list[startingTrigId + 1].position.y - list[startingTrigId + 2].position.y);
		float dh20 = Mathf.Abs(list[startingTrigId + 2].position.y - list[startingTrigId].position.y);
		float result = Mathf.Max(dh01, Mathf.Max(dh12, Mathf.Max(dh20, 0.01f)));
		
		return result;
	}

	protected override void OnPopulateMesh(VertexHelper toFill)
	{
		base.OnPopulateMesh(toFill);
		
		List<UIVertex> vertices = new List<UIVertex>();
		toFill.GetUIVertexStream(vertices);
		// Clearing is needed because triangles are re-added with AddTriangle(i, i + 1, i + 2),
		// which relies on vertex indices starting at zero and matching stream positions.
		toFill.Clear();

		float maxTriHeight = GetMaximumDeltaHeight(vertices);

		for(int i = 0; i + 2 < vertices.Count; i += 3)
		{
			UIVertex ver0 = vertices[i];
			UIVertex ver1 = vertices[i + 1];
			UIVertex ver2 = vertices[i + 2];

			float h = 1;
			if(mGradientTextChildParams != null &&
			   mGradientTextChildParams.mGradientHeightFillType == GradientTextChildParams.GradientHeightFillType.PerAllTextQuads)
				h = GetTriangleHeight(vertices, i) / maxTriHeight;

			// The stream holds six vertices per glyph quad, so even triangle numbers are a quad's
			// first half and odd ones its second, and the halves get mirrored uv1 and color
			// patterns. With h = 1 the first half gets (1,1), (0,1), (0,0).
			if(i / 3 % 2 == 0)
			{
				ver0.uv1 = new Vector2(1, h);
				ver1.uv1 = new Vector2(0, h);
				ver2.uv1 = new Vector2(0, 1 - h);
				
				if(mGradientTextChildParams != null && mGradientTextChildParams.isActiveAndEnabled)
				{
					ver0.color = mGradientTextChildParams.mColor1;
					ver1.color = mGradientTextChildParams.mColor2;
					ver2.color = mGradientTextChildParams.mColor3;
				}
			}
			else
			{
				ver0.uv1 = new Vector2(0, 1 - h);
				ver1.uv1 = new Vector2(1, 1 - h);
				ver2.uv1 = new Vector2(1, h);
				
				if(mGradientTextChildParams != null && mGradientTextChildParams.isActiveAndEnabled)
				{
					ver0.color = mGradientTextChildParams.mColor3;
					ver1.color = mGradientTextChildParams.mColor4;
					ver2.color = mGradientTextChildParams.mColor1;
				}
			}
			
			toFill.AddVert(ver0);
			toFill.AddVert(ver1);
			toFill.AddVert(ver2);
			
			toFill.AddTriangle(i, i + 1, i + 2);
		}
	}
}
