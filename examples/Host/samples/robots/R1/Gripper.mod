MODULE Gripper
  PROC Grip(\switch Close)
    IF Present(Close) THEN
      SetDO doGrip, 1;
    ELSE
      SetDO doGrip, 0;
    ENDIF
  ENDPROC
ENDMODULE
