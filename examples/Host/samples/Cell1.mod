MODULE Cell1
  CONST robtarget pA:=[[1000,0,1200],[0,0,1,0],[0,0,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];
  CONST robtarget pB:=[[0,100,200],[0,0,1,0],[0,-1,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];
  CONST robtarget pC:=[[100,150,200],[0,0,1,0],[0,-1,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];
  CONST robtarget pD:=[[100,250,200],[0,0,1,0],[0,-1,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];
  CONST speeddata v300:=[300,500,5000,1000];

  PROC main()
    Path1;
  ENDPROC

  LOCAL PROC Path1()
    MoveJ pA,vSlow,z10,gun1;
    WaitTime 0.5;
    VelSet 50,800;
    MoveL pB,v300,zFine2,gun1\WObj:=table;
    MoveC pC,pD,v300,z10,gun1\WObj:=table;
    MoveL [[1100,0,900],[0,0,1,0],[0,0,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]],v300,fine,gun1;
  ENDPROC
ENDMODULE
