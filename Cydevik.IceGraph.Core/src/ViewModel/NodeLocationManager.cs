/*
 * Places a node on a snap grid so that it does not overlap other nodes or run past the top and
 * left of the content area. The search works in grid cells: positions and sizes are adjusted with
 * AdjustToClosestScale and divided by the grid size. For each relocation, the other nodes are
 * grown by the moving node's size, so testing a single point, the node's bottom-right corner,
 * against them detects overlap; two edge strips do the same for the content edges. The corner is
 * kept if it is free; otherwise a spiral search around it finds the nearest free cell, which is
 * converted back to a top-left position in content units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Core.Messages;
using GalaSoft.MvvmLight.Messaging;
using Cydevik.IceGraph.Utils;
using Drawing = System.Drawing;

namespace Cydevik.IceGraph.Core.ViewModel
{
    public class NodeLocationManager<T> where T : IGraphObject
    {
        /// <summary>
        /// Extra cells kept around other nodes during the spiral search only; the direct check of
        /// the requested spot uses the smaller default margins.
        /// </summary>
        private const int NODE_X_MARGIN = 3;
        private const int NODE_Y_MARGIN = 3;
        private readonly int _snapGridSize;

        /// <summary>
        /// Other nodes, each grown by the moving node's size, rebuilt for every relocation.
        /// </summary>
        private readonly IList<Drawing.Rectangle> _nodeShapes = new List<Drawing.Rectangle>();
        private readonly IList<Drawing.Rectangle> _currentNodeEdges = new List<Drawing.Rectangle>();

        /// <summary>
        /// Stays 3000 by 3000 until a ContentSizeChangedEvent arrives.
        /// </summary>
        private Size _contentSize = new Size (3000, 3000);
        private ReadOnlyObservableCollection<NodeViewModel<T>> _nodes;
        private readonly Guid _messagingToken;
        private int _scaledWidth;
        private int _scaledHeight;

        public NodeLocationManager (int snapGridSize, Guid messagingToken)
        {
            _messagingToken = messagingToken;
            _snapGridSize = snapGridSize;

            // _nodes is set only if a recipient of GET_NODES_MESSAGE invokes the callback, and
            // CreateNodeShapes enumerates it on every relocation.
            Messenger.Default.Send(new NotificationMessageAction<ReadOnlyObservableCollection<NodeViewModel<T>>>(
                StaticMessages.GET_NODES_MESSAGE, obj => _nodes = obj), messagingToken);

            Messenger.Default.Register<ContentSizeChangedEvent>(this, _messagingToken, m => ContentSize = m.ContentSize);

            Messenger.Default.Register<NodeDragCompletedMessage>(this, _messagingToken, m => ReLocateNode(m.Node));

            _scaledWidth = (int)(_contentSize.Width.AdjustToClosestScale(_snapGridSize) / _snapGridSize);
            _scaledHeight = (int)(_contentSize.Height.AdjustToClosestScale(_snapGridSize) / _snapGridSize);
        }

        public Size ContentSize
        {
            get { return _contentSize; }
            // Recomputes the grid dimensions. Shapes and edges are rebuilt per relocation, so the
            // new size takes effect on the next one.
            set {
                _contentSize = value;
                _scaledWidth = (int)(_contentSize.Width.AdjustToClosestScale(_snapGridSize) / _snapGridSize);
                _scaledHeight = (int)(_contentSize.Height.AdjustToClosestScale(_snapGridSize) / _snapGridSize);
            }
        }

        public void ReLocateNode (NodeViewModel<T> node, double x, double y)
        {
			CreateNodeShapes (node);
			CreateEdges (node);

			// Tests the bottom-right corner because the obstacle rectangles are grown by the
			// node's size to the right and downward.
			Point pointToTest = new Point (x + node.Size.Width, y + node.Size.Height);
			Point freePoint = FindClosestFreePoint (ScalingExtensions.ScaleDown (pointToTest.AdjustToClosestScale(_snapGridSize), _snapGridSize));

            // Converts the free corner back to content units and subtracts the node's adjusted
            // size to get the top-left position.
            node.X = freePoint.X * _snapGridSize - node.Size.Width.AdjustToClosestScale(_snapGridSize);
            node.Y = freePoint.Y * _snapGridSize - node.Size.Height.AdjustToClosestScale(_snapGridSize);
        }

		private void CreateNodeShapes(NodeViewModel<T> newNode)
		{
            _nodeShapes.Clear ();
			int newNodeScaledWidth = (int)(newNode.Size.Width.AdjustToClosestScale(_snapGridSize) / _snapGridSize);
			int newNodeScaledHeight = (int)(newNode.Size.Height.AdjustToClosestScale(_snapGridSize) / _snapGridSize);

			foreach (var node in _nodes) {
                if (node == newNode)
                {
                    continue;
                }

				// A rectangle at the other node's top-left cell, widened and heightened by the
				// moving node's size; a corner inside it means the two nodes overlap. Example:
				// another node at cell 10 with width 4 and a moving node of width 3 give an x
				// range of 10 to 17.
				_nodeShapes.Add (
					new Drawing.Rectangle (
						(int)(node.X.AdjustToClosestScale (_snapGridSize) / _snapGridSize),
						(int)(node.Y.AdjustToClosestScale (_snapGridSize) / _snapGridSize),
						(int)node.Size.Width.AdjustToClosestScale (_snapGridSize) / _snapGridSize + newNodeScaledWidth,
						(int)node.Size.Height.AdjustToClosestScale (_snapGridSize) / _snapGridSize + newNodeScaledHeight
					)
				);
			}
		}

		private void CreateEdges(NodeViewModel<T> newNode)
		{
            _currentNodeEdges.Clear ();
			int newNodeScaledWidth = (int)(newNode.Size.Width.AdjustToClosestScale(_snapGridSize) / _snapGridSize);
			int newNodeScaledHeight = (int)(newNode.Size.Height.AdjustToClosestScale(_snapGridSize) / _snapGridSize);

			// A column strip along the left edge and a row strip along the top. With node width 3
			// and the default x margin of 1, a corner with x from -1 to 4 is rejected.
			_currentNodeEdges.Add (new Drawing.Rectangle(0, 0, newNodeScaledWidth, _scaledHeight));
			_currentNodeEdges.Add (new Drawing.Rectangle(0, 0, _scaledWidth, newNodeScaledHeight));
		}

		/// <summary>
		/// Keeps the requested corner when it is within the limits and free under the default
		/// margins; otherwise it searches outward with the larger margins.
		/// </summary>
		private Point FindClosestFreePoint (Point targetPoint)
		{
			if (IsPointWithinLimits (targetPoint))
            {
                if (IsPointFree (targetPoint, false))
                {
                    return targetPoint;
                }
            }

			return FindFreePoint (targetPoint);
		}

		private Point FindFreePoint (Point targetPoint)
		{
			// Only its dimensions are read, and they size the spiral.
			int[,] array = new int[_scaledWidth, _scaledHeight];

			int x = 0, y = 0, dx = 0, dy = -1;
			int t = Math.Max (array.GetUpperBound (0) + 1, array.GetUpperBound (1) + 1);
			// Enough steps for a square spiral of side 2t, twice the larger grid dimension. t is
			// reused below as a swap temporary, after this bound has been fixed.
			int maxI = t * t * 4;
			for (int i = 0; i < maxI; i++) {
				// Limits offsets to a grid-sized window centred on the target. Example: width 5
				// gives -3 < x <= 2, so x runs from -2 to 2; width 4 gives -1 to 2.
				if (Math.Round ((decimal)-_scaledWidth / 2, MidpointRounding.AwayFromZero) < x && x <= _scaledWidth / 2 && Math.Round ((decimal)-_scaledHeight / 2, MidpointRounding.AwayFromZero) < y && y <= _scaledHeight / 2)
				{
					Point pointToTest = new Point (targetPoint.X + x, targetPoint.Y + y);
					if (IsPointWithinLimits (pointToTest))
                    {
						if (IsPointFree (pointToTest, true))
                        {
							return pointToTest;
                        }
                    }
				}
				// Turns the walk a quarter at each spiral corner. Starting with direction (0,-1),
				// the visited offsets are (0,0), (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1),
				// (0,-1), (1,-1), (2,-1), moving outward ring by ring.
				if (x == y || (x < 0 && x == -y) || (x > 0 && x == 1 - y))
				{
					t = dx;
					dx = -dy;
					dy = t;
				}
				x += dx;
				y += dy;
			}

			// Returns cell (0,0) when no point in the window is free.
			return new Point();
		}

		/// <summary>
		/// Margins apply only to other nodes; the edge strips are always tested with the default
		/// margins.
		/// </summary>
		private bool IsPointFree (Point point, bool useMargins)
		{
			return _nodeShapes.All (nodeShape => !DoesPointCollideWithShape (point, nodeShape, useMargins))
				 && _currentNodeEdges.All (edge => !DoesPointCollideWithShape (point, edge, false));
		}

		/// <summary>
		/// Bounds are inclusive. Without margins the shape grows by one cell on x and none on y;
		/// with margins it grows by three on each. Example: X 10 and width 7 with margins on give x
		/// from 7 to 20.
		/// </summary>
		private bool DoesPointCollideWithShape (Point point, Drawing.Rectangle shape, bool useMargins)
		{
			int xMargin = 1;
			int yMargin = 0;
			if (useMargins)
			{
				xMargin = NODE_X_MARGIN;
				yMargin = NODE_Y_MARGIN;
			}

			int xMinLimit = shape.X - xMargin;
			int xMaxLimit = shape.X + shape.Size.Width + xMargin;
			int yMinLimit = shape.Y - yMargin;
			int yMaxLimit = shape.Y + shape.Size.Height + yMargin;

			return xMinLimit <= point.X && point.X <= xMaxLimit && yMinLimit <= point.Y &&
			       point.Y <= yMaxLimit;
		}
			
		/// <summary>
		/// Handler for NodeDragCompletedMessage: it ignores payloads that are not
		/// NodeViewModel&lt;T&gt;, snaps the node from its dropped position, then announces the
		/// result on the same token.
		/// </summary>
		private void ReLocateNode (object messageObject)
		{
			NodeViewModel<T> node = messageObject as NodeViewModel<T>;
			if (node != null) {
				ReLocateNode(node, node.X, node.Y);
                Messenger.Default.Send(new NodeReLocatedAfterDragMessage<T>(node), _messagingToken);
			}
		}

		/// <summary>
		/// Keeps the corner between 0 and two cells short of the grid size, inclusive; with 300
		/// columns, x must be from 0 to 298.
		/// </summary>
		private bool IsPointWithinLimits (Point point)
		{
			return ( 0 <= point.X && point.X <= _scaledWidth - 2) && (0 <= point.Y && point.Y <= _scaledHeight - 2);
		}
    }
}
