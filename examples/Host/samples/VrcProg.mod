MODULE VrcProg
LOCAL CONST jointtarget Home:=[[0.00,0.00,0.00,0.00,30.00,0.00],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];
LOCAL CONST jointtarget Pick:=[[30.00,20.00,10.00,0.00,40.00,0.00],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];

PROC VrcProg()
   Cycle;
ENDPROC

LOCAL PROC Cycle()
   MoveAbsJ Home,v100,fine,gun1;
   SetDO do1, 1;
   MoveAbsJ Pick,v100,fine,gun1;
   WaitDI di1, 1;
   TPWrite "Part picked";
   Reset do1;
   MoveAbsJ Home,v100,fine,gun1;
ENDPROC
ENDMODULE
