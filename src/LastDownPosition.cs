/*
 * Computes a downward scan correction from a width and a focus mode. Half the width is scaled by
 * the shared camera tangent value. A fixed offset is then subtracted, chosen by the gap width when
 * in max focus and fixed otherwise, and the absolute difference is returned.
 */
using System;

namespace CameraModule
{
    public class LastDownPosition
    {//테스트 이펙트 값에 따른 스캔 보정값
        public static float CalculatorLastDownPosition(float width,bool isMaxFocus,float gapwidth=99999)
        {
            float downvalue;
            // Half the width times the tangent; for example, a tangent of 0.5 and a width of 10
            // give 2.5.
            double tanHalfWidth = App.CameraData.TanThetaValue * width/2;
            if (isMaxFocus)
            {
                // The bands are checked in rising order, so the first upper bound above gapwidth
                // wins. With 2.5 and a gapwidth of 52, the 55 band applies and gives |2.5 − 0.8| =
                // 1.7. Every width from 65 up to just below 100 shares 1.1.
                if (gapwidth < 50)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 0.5);
                }
                else if (gapwidth < 55)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 0.8);
                }
                else if (gapwidth < 60)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 0.9);
                }
                else if (gapwidth < 65)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1);
                }
                else if (gapwidth < 100)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.1);
                }
                else if (gapwidth < 110)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.2);
                }
                else if (gapwidth < 120)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.3);
                }
                else if (gapwidth < 130)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.4);
                }
                else if (gapwidth < 140)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.5);
                }
                else if (gapwidth < 150)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.6);
                }
                else if (gapwidth < 200)
                {
                    downvalue = (float)Math.Abs(tanHalfWidth - 1.8);
                }
                else
                {
                    // Reached for 200 and above, which includes the default of 99999 when no gap
                    // width is passed.
                    downvalue = (float)Math.Abs(tanHalfWidth - 0.4);
                }
            }
            else
            {
                downvalue = (float)Math.Abs(tanHalfWidth - 0.3);
            }
            
            
            // Every branch takes the absolute difference, so the result is never negative; 0.2
            // with the 0.5 offset gives 0.3.
            return downvalue;
        }

    }
}
