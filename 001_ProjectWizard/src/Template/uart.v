// Sends a byte, 8N1, one bit per clock.
module uart_tx (
  input  wire       clk,
  input  wire       start,
  input  wire [7:0] data,
  output wire       tx
);
  reg [9:0] frame = 10'b1111111111;

  always @(posedge clk)
    if (start)
      frame <= {1'b1, data, 1'b0};
    else
      frame <= {1'b1, frame[9:1]};

  assign tx = frame[0];
endmodule
