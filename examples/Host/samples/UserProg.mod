MODULE UserProg
  !# -----------------------------------------------
  !# ------ SPEED DATA
  !# -----------------------------------------------
  CONST speeddata vUser:=[150,500,5000,1000];
  CONST jointtarget jUser:=[[0,0,0,0,90,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];
  LOCAL CONST robtarget pOld:=[[1,2,3],[1,0,0,0],[0,0,0,0],[9E+09,9E+09,9E+09,9E+09,9E+09,9E+09]];

  PROC main()
    Approach;
    Other;
  ENDPROC

  PROC Approach()
    MoveJ pOld,vUser,z10,gun1;
  ENDPROC

  PROC Other()
    WaitTime 1;
  ENDPROC
ENDMODULE
