/*
 * Forwards pointer input to a native stroke-drawing service and reads the resulting strokes back
 * into managed memory. Initial stores the id returned by PPSD_Init. Every other wrapper except
 * Uninitial returns early, or returns null, while that id is zero, so calls made before Initial or
 * after Uninitial do nothing. Mouse down, move and up map to touch begin, move and end, with WPF
 * Point doubles narrowed to the float fields of SDHPoint. GetDrawStrokes copies the native stroke
 * array element by element and then hands the buffer back to the native side to free.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows;

namespace FoneSign.Class
{
    class PPSignDrawing
    {
	    const string foldername = @"\Module\";
        const string SignDrawingPath = @"\Module\PPSignDrawing.dll";
        
        /// <summary>
        /// Zero is the "not initialized" marker checked by the input and query methods.
        /// </summary>
        uint serviceID = 0;

        [DllImport(SignDrawingPath)]
        private static extern uint PPSD_Init();

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_Uninit(uint dwServiceId);

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_Initialize(uint dwServiceId, int maxResolution);

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_TouchBegin(uint dwServiceId, SDHPoint point);

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_TouchMove(uint dwServiceId, SDHPoint point);

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_TouchEnd(uint dwServiceId, SDHPoint point);

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_SetStrokeWidth(uint dwServiceId, int width);

        [DllImport(SignDrawingPath)]
        private static extern int PPSD_GetDrawStrokes(uint dwServiceId, ref IntPtr pStrokes);

        [DllImport(SignDrawingPath)]
        private static extern void PPSD_FreeStrokes(uint dwServiceId, ref IntPtr pStrokes);
        
        /// <summary>
        /// Overwrites any earlier id without uninitializing it first.
        /// </summary>
        public void Initial()
        {
            serviceID = PPSD_Init();
           
        }

        /// <summary>
        /// Has no zero-id guard, so PPSD_Uninit is reached even when Initial never ran.
        /// </summary>
        public void Uninitial()
        {
            PPSD_Uninit(serviceID);
            serviceID = 0;
        }

        public void InitialResolution(int maxResolution)
        {
            if (serviceID == 0)
                return;
            // A zero or negative resolution is ignored silently rather than sent to the native
            // side.
            if (maxResolution <= 0)
                return;
            
            PPSD_Initialize(serviceID, maxResolution);
        }

        public void OnMouseDown(Point pt)
        {
            if (serviceID == 0)
                return;

            SDHPoint temp;
            // Narrowing double to float can lose precision on very large coordinates.
            temp.x = (float)pt.X;
            temp.y = (float)pt.Y;
            PPSD_TouchBegin(serviceID, temp);
        }

        public void OnMouseMove(Point pt)
        {
            if (serviceID == 0)
                return;

            SDHPoint temp;
            temp.x = (float)pt.X;
            temp.y = (float)pt.Y;

            PPSD_TouchMove(serviceID, temp);
        }

        public void OnMouseUp(Point pt)
        {
            if (serviceID == 0)
                return;

            SDHPoint temp;
            temp.x = (float)pt.X;
            temp.y = (float)pt.Y;

            PPSD_TouchEnd(serviceID, temp);
        }

        public void SetStrokeWidth(int width)
        {
            if (serviceID == 0)
                return;
            
            PPSD_SetStrokeWidth(serviceID, width);
        }
        /// <summary>
        /// Returns null both when the service is not initialized and when the native side reports
        /// zero strokes.
        /// </summary>
        public List<SDHStroke> GetDrawStrokes()
        {
            if (serviceID == 0)
                return null;

                List<SDHStroke> listStroke = new List<SDHStroke>();
                // This is the element stride. For example, if SDHStroke marshals to 24 bytes,
                // stroke n = 2 is read at pStrokes + 48.
                int nSDHStrokesSize = Marshal.SizeOf(typeof(SDHStroke));
                IntPtr pStrokes = IntPtr.Zero;
                int nStrokeCount = PPSD_GetDrawStrokes(serviceID, ref pStrokes);
                if (nStrokeCount == 0)
                {
                    // This early return skips PPSD_FreeStrokes, so the native buffer is not handed
                    // back in the zero-count case.
                    return null;
                }
                IntPtr ptrTemp = pStrokes;
                for (int n = 0; n < nStrokeCount; n++)
                {
                    // The address is computed in 64-bit arithmetic so the offset does not overflow
                    // on 64-bit pointers. The value assigned to ptrTemp before the loop is
                    // replaced on the first pass.
                    ptrTemp = new IntPtr(pStrokes.ToInt64() + (long)nSDHStrokesSize * n);
                    // PtrToStructure copies the bytes into a managed value, so the list stays
                    // valid after the native buffer is freed below.
                    SDHStroke myStroke = (SDHStroke)Marshal.PtrToStructure(ptrTemp, typeof(SDHStroke));
                    listStroke.Add(myStroke);
                }
                // This must come after all copies are made. Reading pStrokes after this call would
                // touch freed memory.
                PPSD_FreeStrokes(serviceID, ref pStrokes); 
                return listStroke;
            
        }
   }
}
