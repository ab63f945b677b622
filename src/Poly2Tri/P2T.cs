using Poly2Tri;

namespace Poly2Tri
{
    /**
     * Utility class for common triangulation (P2T) tasks
     */
    public static class P2T
    {
        /// <summary>
        /// Never assigned here, so calls hold the enum's default. CreateContext maps any value to
        /// DTSweep.
        /// </summary>
        private static TriangulationAlgorithm _defaultAlgorithm;

        /**
         * Triangulate contents of a PolygonSet<br/>
         * <b>Note:</b>
         * This method has no return value because it modifies the input data in place.<br/>
         * After the call the PolygonSet will hold the triangulated data.
         * @param ps
         */
        public static void Triangulate( PolygonSet ps )
        {
            // Each polygon is triangulated on its own, with a fresh context.
            foreach( Polygon p in ps.Polygons )
            {
                Triangulate( p ); 
            }
        }

        /**
         * Triangulate contents of a Polygon<br/>
         * <b>Note:</b>
         * This method has no return value because it modifies the input data in place.<br/>
         * After the call the Polygon will hold the triangulated data.
         * @param p
         */
        public static void Triangulate( Polygon p )
        {
            P2T.Triangulate( _defaultAlgorithm, p );
        }

        /**
         * Triangulate contents of a ConstrainedPointSet<br/>
         * <b>Note:</b>
         * This method has no return value because it modifies the input data in place.<br/>
         * After the call the ConstrainedPointSet will hold the triangulated data.
         * @param cps
         */
        public static void Triangulate( ConstrainedPointSet cps )
        {
            P2T.Triangulate( _defaultAlgorithm, cps );
        }

        /**
         *  Triangulate contents of a PointSet<br/>
         * <b>Note:</b>
         * This method has no return value because it modifies the input data in place.<br/>
         * After the call the PointSet will hold the triangulated data.
         * @param ps
         */
        public static void Triangulate( PointSet ps )
        {
            P2T.Triangulate( _defaultAlgorithm, ps );
        }

        public static TriangulationContext CreateContext( TriangulationAlgorithm algorithm )
        {
            // The default case falls through, so every algorithm value yields a DTSweep context.
            switch( algorithm )
            {
                default:
                case TriangulationAlgorithm.DTSweep:
                    return new DTSweepContext();
            }
        }

        public static void Triangulate( TriangulationAlgorithm algorithm , ITriangulatable t )
        {
            // A new context per call means no state is shared between triangulations.
            TriangulationContext tcx = CreateContext( algorithm );
            tcx.PrepareTriangulation( t );
            Triangulate( tcx);
        }

        public static void Triangulate( TriangulationContext tcx )
        {
            switch( tcx.Algorithm )
            {
                default:
                case TriangulationAlgorithm.DTSweep:
                    // Contexts made by CreateContext are always DTSweepContext, so the cast holds
                    // for them.
                    DTSweep.Triangulate( tcx as DTSweepContext );
                    break;
            }
        }

        public static void Warmup()
        {
        }
    }    
}
