// Stand-in of the Vectrosity line library: a VectorLine keeps its points, width and colour and is an
// object named after the line under the "VectorCanvas" object (made when missing). Nothing is drawn;
// drawCount tells how often Draw ran.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous = 0,
        Discrete = 1,
        Points = 2,
    }

    public enum Joins
    {
        Fill = 0,
        Weld = 1,
        None = 2,
    }

    public class VectorLine
    {
        static GameObject s_canvas;

        GameObject m_object;

        public List<Vector2> points2;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Color color = Color.white;
        public int drawCount;

        /// <summary>The text given to MakeText, if any.</summary>
        public string text;

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType) : this(name, points, width, lineType, Joins.None)
        {
        }

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins)
        {
            points2 = points ?? new List<Vector2>();
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            m_object = new GameObject(name, typeof(RectTransform));
            m_object.transform.SetParent(Canvas().transform, false);
        }

        /// <summary>The "VectorCanvas" object with a Canvas that holds the lines' objects.</summary>
        public static GameObject Canvas()
        {
            if (s_canvas == null)
            {
                s_canvas = GameObject.Find("VectorCanvas");
            }
            if (s_canvas == null)
            {
                s_canvas = new GameObject("VectorCanvas", typeof(RectTransform), typeof(Canvas));
            }
            return s_canvas;
        }

        public string name
        {
            get { return m_object != null ? m_object.name : ""; }
            set
            {
                if (m_object != null)
                {
                    m_object.name = value;
                }
            }
        }

        public GameObject gameObject
        {
            get { return m_object; }
        }

        public RectTransform rectTransform
        {
            get { return m_object != null ? m_object.transform as RectTransform : null; }
        }

        public void SetColor(Color c)
        {
            color = c;
        }

        public void Draw()
        {
            drawCount++;
        }

        public void Draw3D()
        {
            drawCount++;
        }

        public void MakeRect(Vector2 bottomLeft, Vector2 topRight)
        {
            points2.Clear();
            Vector2 tl = new Vector2(bottomLeft.x, topRight.y);
            Vector2 br = new Vector2(topRight.x, bottomLeft.y);
            if (lineType == LineType.Discrete)
            {
                points2.AddRange(new[] { bottomLeft, br, br, topRight, topRight, tl, tl, bottomLeft });
            }
            else
            {
                points2.AddRange(new[] { bottomLeft, br, topRight, tl, bottomLeft });
            }
        }

        public void MakeCircle(Vector2 origin, float radius)
        {
            MakeEllipse(origin, radius, radius);
        }

        public void MakeEllipse(Vector2 origin, float xRadius, float yRadius)
        {
            MakeArc(origin, xRadius, yRadius, 0f, 360f);
        }

        public void MakeArc(Vector2 origin, float xRadius, float yRadius, float startDegrees, float endDegrees)
        {
            int segments = Math.Max(1, (lineType == LineType.Discrete ? points2.Capacity / 2 : points2.Capacity - 1));
            if (segments < 4)
            {
                segments = 30;
            }
            points2.Clear();
            Vector2 prev = default(Vector2);
            for (int i = 0; i <= segments; i++)
            {
                float a = (startDegrees + (endDegrees - startDegrees) * i / segments) * Mathf.Deg2Rad;
                Vector2 p = new Vector2(origin.x + xRadius * Mathf.Sin(a), origin.y + yRadius * Mathf.Cos(a));
                if (lineType == LineType.Discrete)
                {
                    if (i > 0)
                    {
                        points2.Add(prev);
                        points2.Add(p);
                    }
                }
                else
                {
                    points2.Add(p);
                }
                prev = p;
            }
        }

        public void MakeText(string text, Vector2 startPos, float size)
        {
            this.text = text;
            points2.Clear();
            points2.Add(startPos);
            // Only two points are stored here: the start, and a corner offset by size times the
            // character count. For example, "ab" at (0, 0) with size 10 gives (20, 10).
            // Vectrosity's MakeText builds line segments for each character.
            points2.Add(new Vector2(startPos.x + size * (text ?? "").Length, startPos.y + size));
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null && line.m_object != null)
            {
                UnityEngine.Object.Destroy(line.m_object);
            }
            line = null;
        }
    }
}
